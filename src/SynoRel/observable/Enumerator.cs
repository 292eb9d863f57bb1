/*
 * Supplies enumerators for the IEnumeratorCV interface, where current is read after moveNext
 * returns true. One wraps a standard IEnumerable, one yields a single value, and two chain several
 * enumerators whose element types derive from a common type I, draining each in turn.
 */
using System.Collections;
using System.Collections.Generic;

namespace SynoRel.observable
{
    public class EnumeratorCV<T> : IEnumeratorCV<T>
    {
        private IEnumerator<T> etor;
        /// <summary>
        /// Gets the enumerator once here, so each EnumeratorCV makes a single pass and cannot be
        /// restarted.
        /// </summary>
        public EnumeratorCV(IEnumerable<T> e)
        {
            etor = e.GetEnumerator();
        }

        public bool moveNext() => etor.MoveNext();

        public T current => etor.Current;
    }

    public class SingleEnumeratorCV<T> : IEnumeratorCV<T>
    {
        private T content;
        private bool atEnd;
        private bool atElement;

        /// <summary>
        /// The empty form starts at the end, so the first moveNext returns false and current
        /// throws.
        /// </summary>
        public SingleEnumeratorCV() => atEnd = true;

        public SingleEnumeratorCV(T content)
        {
            this.content = content;
        }

        /// <summary>
        /// States go from start to at element to end. The first call returns true, the second
        /// returns false and leaves current throwing, and any later call keeps returning false.
        /// </summary>
        public bool moveNext()
        {
            if (!atEnd && !atElement)
            {
                //Not the last moveNext -> Back to element.
                atElement = true;
                return true;
            }

            //If its the last entry (at element)
            if (atElement)
            {
                atElement = false;
                atEnd = true;

                return false;
            }

            return false;
        }

        public T current
        {
            get
            {
                // current is valid only between the first and second moveNext; before or after
                // that it throws.
                if (!atElement) throw new System.Exception("no current element");
                return content;
            }
        }
    }

    public class ConcatedEnumeratorCV<I, A, B> : IEnumeratorCV<I> where A : I where B : I
    {
        private IEnumeratorCV<A> ea;
        private IEnumeratorCV<B> eb;
        private bool afinish;

        public ConcatedEnumeratorCV(IEnumeratorCV<A> ea, IEnumeratorCV<B> eb)
        {
            this.ea = ea;
            this.eb = eb;
        }

        /// <summary>
        /// ea is asked first on every call, and only when it returns false does afinish route
        /// current to eb. A finished ea must keep returning false, since a true from it clears
        /// afinish again.
        /// </summary>
        public bool moveNext()
        {
            if (ea.moveNext())
            {
                this.afinish = false;
                return true;
            }

            this.afinish = true;
            return eb.moveNext();
        }

        public I current
        {
            get
            {
                if (this.afinish) return eb.current;
                return ea.current;
            }
        }
    }

    public class ConcatedEnumeratorCV<I, A, B, C, D, E, F> : IEnumeratorCV<I>
        where A : I where B : I where C : I
        where D : I where E : I where F : I
    {
        private IEnumeratorCV<A> ea;
        private IEnumeratorCV<B> eb;
        private IEnumeratorCV<C> ec;
        private IEnumeratorCV<D> ed;
        private IEnumeratorCV<E> ee;
        private IEnumeratorCV<F> ef;

        private bool afinish;
        private bool bfinish;
        private bool cfinish;
        private bool dfinish;
        private bool efinish;

        public ConcatedEnumeratorCV(IEnumeratorCV<A> ea, IEnumeratorCV<B> eb, IEnumeratorCV<C> ec,
            IEnumeratorCV<D> ed, IEnumeratorCV<E> ee, IEnumeratorCV<F> ef)
        {
            this.ea = ea;
            this.eb = eb;
            this.ec = ec;
            this.ed = ed;
            this.ee = ee;
            this.ef = ef;
        }

        /// <summary>
        /// Tries the enumerators in order on each call and sets the finish flags of all those
        /// before the one that yields; the flags are never cleared. For example, with ea empty and
        /// eb holding one item, the first call sets afinish and yields eb's item. The second call
        /// finds ea and eb empty, sets bfinish and moves on to ec.
        /// </summary>
        public bool moveNext()
        {
            if (ea.moveNext()) return true;
            else if (eb.moveNext()) { afinish = true; return true; }
            else if (ec.moveNext()) { afinish = true; bfinish = true; return true; }
            else if (ed.moveNext()) { afinish = true; bfinish = true; cfinish = true; return true; }
            else if (ee.moveNext()) { afinish = true; bfinish = true; cfinish = true; dfinish = true; return true; }
            else
            {

                afinish = true; bfinish = true; cfinish = true; dfinish = true; efinish = true;
                return ef.moveNext();
            }

        }

        public I current
        {
            get
            {
                // Reads from the first enumerator whose finish flag is clear, which is the one
                // whose moveNext last returned true.
                if (!afinish) return ea.current;
                else if (!bfinish) return eb.current;
                else if (!cfinish) return ec.current;
                else if (!dfinish) return ed.current;
                else if (!efinish) return ee.current;
                else return ef.current;
            }
        }
    }
}
