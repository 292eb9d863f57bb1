/*
 * Delegates returning a value, taking zero to three arguments, contravariant in their inputs and
 * covariant in their result.
 */
namespace SynoRel.concurrent
{
	public delegate R Function<out R> ();
	public delegate R Function<in A, out R> (A a);
	public delegate R Function<in A, in B, out R> (A a, B b);
	public delegate R Function<in A, in B, in C, out R> (A a, B b, C c);
}
