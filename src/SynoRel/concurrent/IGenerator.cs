/*
 * Contract whose single member is a dispose operation.
 */
namespace SynoRel.concurrent
{
	public interface IGenerator
	{
		void dispose();
	}
}
