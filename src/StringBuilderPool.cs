/*
 * Shares reusable StringBuilder objects through one static pool; a builder is created on demand
 * and emptied by setting its length to zero.
 */
using System.Text;
using SynoRel.concurrent;
using SynoRel.pooling;

public static class StringBuilderPool
{
    static StringBuilderPool() {
        pool = new ObjectPool<StringBuilder>(() => new StringBuilder(), p => p.Length = 0, p => {}, p => {}, 5);
    }

    private static ObjectPool<StringBuilder> pool;

    public static StringBuilder pop() {
        return pool.pop();
    }

    public static void push(StringBuilder s) {
        pool.push(s);
    }


}
