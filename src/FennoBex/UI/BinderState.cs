/*
 * Two state enums: a three-way one that adds empty, and a strict active/inactive pair.
 */
namespace FennoBex.UI
{
	public enum BinderState
	{
		active,
		inactive,
		empty
	}

	public enum ActiveInactiveState
	{
		active,
		inactive
	}
}
