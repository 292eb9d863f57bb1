/*
 * Holds two read-only values and compares them by content: Equals and GetHashCode both work field
 * by field through the default comparers, so pairs with equal contents act as the same dictionary
 * key.
 */
using System.Collections.Generic;

namespace SynoRel.datastructure
{
    /// <summary>
    /// Immutable pair, equal to another pair with equal contents (MutableMap.pairs finds pairs by
    /// value).
    /// </summary>
    public class Pair<A, B>
    {
        public readonly A a;
        public readonly B b;

        public Pair(A a, B b)
        {
            this.a = a;
            this.b = b;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Pair<A, B>;
            return other != null && EqualityComparer<A>.Default.Equals(a, other.a)
                && EqualityComparer<B>.Default.Equals(b, other.b);
        }

        public override int GetHashCode()
        {
            // For the int pair (2, 5) this gives 2 * 31 + 5 = 67; large hashes wrap around in the
            // default unchecked context.
            return EqualityComparer<A>.Default.GetHashCode(a) * 31 + EqualityComparer<B>.Default.GetHashCode(b);
        }

        public override string ToString()
        {
            return "(" + a + ", " + b + ")";
        }
    }
}
