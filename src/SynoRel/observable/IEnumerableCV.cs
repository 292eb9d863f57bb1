/*
 * Covariant enumerable that hands out an IEnumeratorCV through its itor property.
 */
namespace SynoRel.observable
{
	public interface IEnumerableCV<out T>
	{
		IEnumeratorCV<T> itor { get; }
	}
}
