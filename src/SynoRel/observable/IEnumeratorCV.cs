/*
 * Minimal covariant enumerator made of moveNext and current.
 */
namespace SynoRel.observable
{
    public interface IEnumeratorCV<out T>
    {
        bool moveNext();
        T current { get; }
    }

}
