/*
 * Searches a LinkedList forward or backward from a node for the first value satisfying a
 * predicate. It returns that node, or null when none matches; firstWhere and lastWhere start from
 * the list's ends.
 */
using System.Collections.Generic;
using SynoRel;

using SynoRel.concurrent;
namespace SynoRel
{
    public static class LinkedListExtension
    {

        public static LinkedListNode<V> firstWhere<V>(this LinkedList<V> self, Function<V, bool> predicate)
        {
            // An empty list has a null First, so the loop never runs and null comes back.
            return self.First.nextWhere(predicate);
        }

        public static LinkedListNode<V> nextWhere<V>(this LinkedListNode<V> start, Function<V, bool> predicate)
        {
            // The start node itself is tested first, so to continue past a found node pass its
            // Next.
            for (LinkedListNode<V> node = start; node != null; node = node.Next)
            {

                if (predicate(node.Value))
                {
                    return node;
                }
            }
            return null;
        }

        public static LinkedListNode<V> lastWhere<V>(this LinkedList<V> self, Function<V, bool> predicate)
        {
            return self.Last.previousWhere(predicate);

        }

        public static LinkedListNode<V> previousWhere<V>(this LinkedListNode<V> start, Function<V, bool> predicate)
        {
            for (LinkedListNode<V> node = start; node != null; node = node.Previous)
            {
                if (predicate(node.Value))
                {
                    return node;
                }
            }
            return null;
        }
    }

}
