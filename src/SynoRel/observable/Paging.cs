/*
 * Paging on top of RangeImpl, with 1-based page numbers mapped to item ranges of pageSize. Page
 * numbers derive from the range end through toPageIdx. Moving between pages replaces the whole
 * range, so RangeImpl rebuilds its list.
 */
using SynoRel.concurrent;
using SynoRel.datastructure;

namespace SynoRel.observable {
    public class Paging<V> : RangeImpl<V> {
        public readonly int pageSize;
        private Registration maxChangedReg;

        public Paging(Seq<V> origCol, int pageSize, bool strictSizing)
            : base(origCol, new Pair<int, int>(0, pageSize), strictSizing) {
            this.pageSize = pageSize;
            // If items are removed until the current page no longer exists, the view steps back
            // to the last page.
            maxChangedReg = onMaxChanged.register(() => {
                // Only moves back when the current page would otherwise lie past the last page.
                if (maxPage < currentPage) {
                    currentPage = maxPage;
                }
            });
        }

        public int maxPage {
            get { return toPageIdx(max); }
        }

        public int currentPage {
            get {
                return toPageIdx(range.b);
            }
            set {
                // Only page numbers up to maxPage that differ from the current page take effect.
                // Page 3 with pageSize 10 becomes range (20, 30).
                if (value <= maxPage && value != currentPage) {
                    range = new Pair<int, int>((value - 1) * pageSize, value * pageSize);
                }
            }
        }

        public void nextPage() {
            // Advances only while the range end is below the source count.
            if (range.b < max) {
                range = new Pair<int,int>(range.a + pageSize, range.b + pageSize);
            }
        }

        public void prevPage() {
            if (range.a > 0) {
                range = new Pair<int, int>(range.a - pageSize, range.b - pageSize);
            }
        }

        public int toPageIdx(int nthItem) {
            // Item count 0 is still page 1.
            if (nthItem == 0) {
                return 1;
            }
            // The division rounds up. With pageSize 10, count 25 gives 3 and 20 gives 2.
            return nthItem / pageSize + (nthItem % pageSize == 0 ? 0 : 1);
        }
    }
}
