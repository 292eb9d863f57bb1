/*
 * submit takes a Procedure; handleWith returns a Procedure<A> built from the given handler.
 */
namespace SynoRel.concurrent
{
	public interface ISerialExecutor
	{
		void submit(Procedure fn);
		Procedure<A> handleWith<A>(Procedure<A> handler);
	}
}
