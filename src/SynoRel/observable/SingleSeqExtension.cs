/*
 * True when the single-value sequence currently holds an item.
 */
namespace SynoRel.observable {
    public static class SingleSeqExtension {
        public static bool hasContent<T>(this SingleSeq<T> seq) {
            return seq.count > 0;
        }
    }
}
