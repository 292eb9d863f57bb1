using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using SynoRel;
using SynoRel.concurrent;
using SynoRel.datastructure;
using SynoRel.delegates;
using SynoRel.observable;
using SynoRel.pooling;
using Xunit;

namespace Game.Tests.Library
{
    /// Pools, reference counting, pooled delegates and the small extension helpers.
    public class PoolsAndExtensionsTests
    {
        [Fact]
        public void PoolsHandOutCleanObjectsAndDropTheSurplus()
        {
            var sb = StringBuilderPool.pop();
            sb.Append("old text");
            StringBuilderPool.push(sb);
            var again = StringBuilderPool.pop();
            Assert.Same(sb, again);
            Assert.Equal(0, again.Length);

            var log = new List<string>();
            var keep = new KeepAlivePool<List<int>>(create: () => new List<int>(), reset: l => { log.Add("reset"); l.Clear(); },
                keep: l => log.Add("keep"), dispose: l => log.Add("dispose"), keepAliveSize: 1);
            var list = keep.pop();
            list.Add(1);
            keep.push(list);
            keep.push(new List<int>());
            Assert.Same(list, keep.pop());
            Assert.Empty(list);
            Assert.Equal(new[] { "keep", "dispose", "reset" }, log);

            log.Clear();
            int made = 0;
            var bulk = new BulkObjectPool<int>(() => ++made, i => log.Add("hide " + i), i => log.Add("show " + i), i => log.Add("destroy " + i));
            bulk.preload(2);
            bulk.beginBulkOp();
            var item = bulk.pop();
            bulk.push(item);
            bulk.finishBulkOp();
            bulk.dispose();
            bulk.push(9);
            Assert.Equal(new[] { "hide 1", "hide 2", "show 2", "hide 2", "destroy 2", "destroy 1", "destroy 9" }, log);

            var claimed = ListPool<int>.Claim(4);
            claimed.Add(3);
            claimed.Recycle();
            var reclaimed = ListPool<int>.Claim(2);
            Assert.Same(claimed, reclaimed);
            Assert.Empty(reclaimed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void UseAndDrop(List<string> heard)
        {
            var seq = new MutableSeq<string>(new[] { "stale" });
            var reg = seq.onAdded.register((i, v) => heard.Add(v));
            seq.add("x");
            GC.KeepAlive(reg);
        }

        [Fact]
        public void CollectedSeqsGiveBackTheirStoresEmptyAndUnheard()
        {
            var heard = new List<string>();
            for (int i = 0; i < 3; i++) UseAndDrop(heard);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            var fresh = new MutableSeq<string>();
            fresh.add("y");
            fresh.clear();
            Assert.Equal(new[] { "x", "x", "x" }, heard);
            Assert.Equal(0, fresh.count);
        }

        [Fact]
        public void ReferenceCountsAndCompoundDelegates()
        {
            var refs = new ReferenceCount<string, int>();
            refs.makeReference("binderA", 1, 2);
            refs.makeReference("binderB", 1);
            refs.removeReference("binderA", 1, 2);
            Assert.Equal(1, refs.getReferenceCount(1));
            Assert.Equal(1, refs.purgeCount());
            var purged = new List<int>();
            refs.purge(targets => purged.AddRange(targets));
            Assert.Equal(new[] { 2 }, purged);
            Assert.Equal(0, refs.getReferenceCount(2));

            var calls = new List<string>();
            var compound = new CompoundDelegate(true);
            Action<string> a = s => calls.Add("a" + s);
            Action<string> b = s => calls.Add("b" + s);
            compound.add(a);
            compound.add(b);
            compound.add(a);
            compound.remove(a);
            compound.invoke("1");
            compound.remove(a);
            compound.add(a);
            compound.invoke("2");
            Assert.Equal(new[] { "a1", "b1", "a2", "b2" }, calls);
            Assert.Equal(2, compound.count);
        }

        enum Suit { Hearts, Spades }

        [Fact]
        public void ExtensionHelpers()
        {
            Assert.Equal("1-2-3", new[] { 1, 2, 3 }.joinString("-"));
            Assert.Equal("a, b", new ArrayList { "a", "b" }.joinIList());
            Assert.Equal("one two one", "one one one".ReplaceFirst("one", "one two").ReplaceFirst("two one", "two"));
            Assert.Equal(2, "aaaa".ContainsCount("aa"));

            var list = new List<string> { "b", "", "a", "", "" };
            list.trimRight();
            Assert.Equal(new[] { "b", "", "a" }, list);
            Assert.Equal("a", list.removeLast());
            Assert.Equal("b", list.maxElement(s => s.Length));
            Assert.True(((List<int>)null).isNullOrEmpty());
            Assert.Equal(new[] { "0b", "1" }, list.mapWithIndex((i, s) => i + s));
            Assert.True(list.any(s => s == "b"));

            var dict = new Dictionary<string, List<int>>();
            dict.listAppend("k", 1);
            dict.listAppend("k", 2);
            Assert.Equal(new[] { 1, 2 }, dict["k"]);
            Assert.Empty(dict.getOrElse("missing", new List<int>()));
            string key;
            Assert.True(dict.keyOf(dict["k"], out key) && key == "k");
            var nested = new Dictionary<int, Dictionary<int, string>> { { 1, new Dictionary<int, string> { { 2, "x" } } } };
            Assert.Equal(new[] { "x" }, nested.flattenValues());

            Assert.Equal(new[] { "0a", "1b" }, new[] { "a", "b" }.zipWithIndex().Select(p => p.a + p.b));
            Assert.Equal(1, new[] { 5, 7, 9 }.firstIndexOf(x => x > 5));
            Assert.Equal(9, new[] { 5, 7, 9 }.firstMaxElement(x => x));
            var arr = new int[3];
            arr.addRange(new List<int> { 4, 5 });
            Assert.Equal(new[] { 4, 5, 0 }, arr);
            Assert.Equal(5, new BitArray(new[] { true, false, true }).getInt());
            Assert.Equal(new[] { Suit.Hearts, Suit.Spades }, EnumExtension.getValuesAs<Suit>(typeof(Suit)));
            var linked = new LinkedList<int>(new[] { 1, 2, 3, 4 });
            Assert.Equal(2, linked.firstWhere(x => x > 1).nextWhere(x => x % 2 == 0).Value);   // the start counts
            Assert.Equal(3, linked.lastWhere(x => x % 2 == 1).Value);

            int count = 0;
            Action once = new Action(() => count++).onceOnly();
            once(); once();
            Procedure<int> onceP = new Procedure<int>(x => count += x).onceOnly();
            onceP(10); onceP(10);
            Procedure pending = () => count++;
            ProcedureUtil.dispatchAndClear(ref pending);
            Assert.Null(pending);
            Exception caught = null;
            new Procedure<int>(x => { throw new InvalidOperationException("bad"); }).tryCatch(e => caught = e)(1);
            ((Action<int>)null).dispatch(1);
            Assert.Equal(12, count);
            Assert.Equal("bad", caught.Message);
        }
    }
}
