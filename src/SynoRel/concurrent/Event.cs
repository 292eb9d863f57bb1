/*
 * Event source contracts of arity zero to three: each takes a Procedure of matching arity, returns
 * a Registration, and offers clear.
 */
namespace SynoRel.concurrent
{
	public interface Event
	{
		Registration register (Procedure callback);

		Registration registerOnce (Procedure callback);

		void clear ();
	}


	/// <summary>
	/// The type parameters are out, so an Event&lt;Derived&gt; can be used where an
	/// Event&lt;Base&gt; is expected.
	/// </summary>
	public interface Event<out A>
	{
		Registration register (Procedure<A> callback);

		Registration registerOnce (Procedure<A> callback);

		void clear ();
	}

	public interface Event<out A, out B>
	{
		Registration register (Procedure<A, B> callback);

		Registration registerOnce (Procedure<A, B> callback);

		void clear ();
	}

	public interface Event<out A, out B, out C>
	{
		Registration register (Procedure<A, B, C> callback);

		Registration registerOnce (Procedure<A, B, C> callback);

		void clear ();
	}

}
