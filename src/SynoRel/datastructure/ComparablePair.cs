/*
 * A pair with a lexicographic order for sorting.
 */
using System;
using System.Collections.Generic;

namespace SynoRel.datastructure
{
    /// <summary>
    /// Orders by a first, then by b.
    /// </summary>
    public class ComparablePair<A, B> : Pair<A, B>, IComparable<ComparablePair<A, B>>
        where A : IComparable<A>
        where B : IComparable<B>
    {
        public ComparablePair(A a, B b) : base(a, b)
        {
        }

        public int CompareTo(ComparablePair<A, B> other)
        {
            // A null other sorts before any pair. Example: (1,"a") against (1,"b") ties on 1 and
            // is decided by "a" before "b".
            if (other == null) return 1;
            int c = Comparer<A>.Default.Compare(a, other.a);
            return c != 0 ? c : Comparer<B>.Default.Compare(b, other.b);
        }
    }
}
