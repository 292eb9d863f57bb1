/*
 * Handler trio for added, removed and updated entries; onUpdate receives newValue before oldValue.
 */
namespace SynoRel.observable
{
	public interface IChangeHandler<A, B>
	{
		void onAdd(A idx, B newValue);
		void onRemove(A idx, B oldValue);
		void onUpdate(A idx, B newValue, B oldValue);
	}

}
