/*
 * Covariant stream contract: handle returns nothing while handleWeak returns a Registration, and
 * map, filter and two flatmap overloads, over streams or Futures, build derived streams.
 */
namespace SynoRel.concurrent
{
	public interface EventStream<out A>
	{
		void handle (Procedure<A> handler);

		Registration handleWeak (Procedure<A> handler);

		void unhandle (Procedure<A> handler);

		EventStream<B> map<B> (Function<A, B> fn);

		EventStream<B> flatmap<B> (Function<A, EventStream<B>> fn);

		EventStream<B> flatmap<B> (Function<A, Future<B>> fn);

		EventStream<A> filter (Function<A, bool> condition);

	}

}
