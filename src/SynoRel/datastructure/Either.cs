/*
 * Two-sided value consumed through match, which either runs one of two actions or returns a result
 * of type T.
 */
using SynoRel.concurrent;

namespace SynoRel.datastructure
{
    public interface Either<A, B>
    {
        void match (Procedure<A> onLeft, Procedure<B> onRight);

        T match<T> (Function<A, T> onLeft, Function<B, T> onRight);
    }
}
