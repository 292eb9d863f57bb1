using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using FennoBex;
using SynoRel.concurrent;
using SynoRel.scheduler;
using UnityEngine;
using Xunit;

namespace Game.Tests.Library
{
    /// Futures, promises, the scheduler, events, event streams and executors.
    public class ConcurrentTests : IDisposable
    {
        public ConcurrentTests() { StandInHost.Reset(); }
        public void Dispose() { StandInHost.Reset(); }

        [Fact]
        public void FuturesChainCombineAndFail()
        {
            var p = new Promise<int>();
            var chained = p.future.map(x => x + 1).flatmap(x => Future.success(x * 10));
            var paired = p.future.pipeWith(Future.success("b"));
            var seen = new List<string>();
            chained.onComplete(v => seen.Add(v.hasException ? "failed" : "got " + v.value));
            Assert.False(chained.isCompleted);
            Assert.Null(chained.exception);
            p.resolve(1);
            p.resolve(2);   // only the first completion counts
            Assert.Equal(new[] { "got 20" }, seen);
            Assert.Equal(new SynoRel.datastructure.Pair<int, string>(1, "b"), paired.value);

            var bad = new Promise<int>();
            var mapped = bad.future.map(x => x * 2);
            var recovered = bad.future.recoverWith(e => Future.success(-1));
            bad.reject("boom");
            Assert.True(mapped.isFailure);
            Assert.Equal("boom", mapped.exception.Message);
            Assert.Equal(-1, recovered.value);
            Assert.True(bad.future.recoverWith(e => Future.failure<int>("again")).isFailure);

            Assert.Equal(new[] { 1, 2 }, new List<Future<int>> { Future.success(1), Future.success(2) }.sequence().value);
            Assert.True(new List<Future<int>> { Future.success(1), Future.failure<int>("no") }.sequence().isFailure);
            Assert.Empty(new List<Future<int>>().sequence().value);
            Assert.False(Future.allTrue(Future.success(true), Future.success(false)).value);
            Assert.True(Future.allTrue().value);
            Assert.True(new List<Future<bool>>().allTrue().value);

            var pa = new PromiseWithProgress<int>(() => 0.5f);
            var pb = new PromiseWithProgress<int>(() => 0.25f);
            var both = FutureWithProgress.sequence(pa.futureWithProgress, pb.futureWithProgress);
            var sum = pa.futureWithProgress.combine(pb.futureWithProgress, (a, b) => a + b, (x, y) => x + y);
            Assert.Equal(0.375f, both.progress, 3);
            Assert.Equal(0.75f, sum.progress, 3);
            pa.resolve(3);
            Assert.Equal(0.625f, both.progress, 3);
            pb.resolve(4);
            Assert.Equal(new[] { 3, 4 }, both.value);
            Assert.Equal(7, sum.value);
            Assert.Equal(1f, both.progress);
            Assert.Empty(FutureWithProgress.sequence<int>().value);
            var none = new List<FutureWithProgress<int>>().reduce(v => v.Sum(), ps => ps.Sum() / ps.Count());
            Assert.Equal(0, none.value);
            Assert.Equal(1f, none.progress);
        }

        [Fact]
        public void TimeoutsAndSchedulesRunOnFrames()
        {
            var never = new Promise<int>();
            var timedOut = never.future.rejectAfter(0.5f);
            var defaulted = new Promise<string>().future.resolveAfter(0.5f);
            var early = new Promise<int>();
            var beatsTimer = early.future.rejectAfter(0.5f);
            StandInHost.RunSeconds(0.4f);
            early.resolve(7);
            Assert.False(timedOut.isCompleted);
            StandInHost.RunSeconds(0.2f);
            Assert.True(timedOut.isFailure);
            Assert.Contains("timeout", timedOut.exception.Message);
            Assert.True(defaulted.isSuccess);
            Assert.Null(defaulted.value);
            Assert.Equal(7, beatsTimer.value);

            var scheduler = SchedulerFactory.getScheduler();
            var ticks = new List<string>();
            var cancel = scheduler.addRepeatedFixTimeSchedule(0.1f, 0.2f, () => ticks.Add("every"));
            scheduler.addFrameNumberSchedule(2, n => ticks.Add("frame " + n), 3);
            StandInHost.Frame();
            StandInHost.Frame();
            Assert.Empty(ticks);
            StandInHost.Frame();
            Assert.Equal(new[] { "frame 3" }, ticks);
            StandInHost.RunSeconds(0.5f - 3f / 60);
            Assert.Equal(3, ticks.Count(t => t == "every"));   // at 0.1, 0.3 and 0.5 s
            cancel();
            cancel();
            StandInHost.RunSeconds(1f);
            Assert.Equal(4, ticks.Count);

            var loading = new PromiseWithProgress<int>(() => 0.5f);
            var reported = new List<float>();
            var stop = loading.futureWithProgress.reportProgressPerFrame(reported.Add);
            StandInHost.Frame();
            StandInHost.Frame();
            loading.resolve(1);
            StandInHost.Frame();
            stop();
            Assert.Equal(new[] { 0.5f, 0.5f }, reported);

            var gen = new Generator<int>();
            var awaited = gen.stream.awaitMessage(1f);
            var missed = new Generator<int>().stream.awaitMessage(0.2f);
            gen.push(5);
            StandInHost.RunSeconds(0.3f);
            Assert.Equal(5, awaited.value);
            Assert.True(missed.isFailure);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void RegisterAndDrop(SmartEvent<int> e, List<int> seen) { e.register(seen.Add); }

        [Fact]
        public void SmartEventCallsLiveRegistrationsInOrder()
        {
            var e = new SmartEvent<int>();
            var seen = new List<string>();
            Registration late = null, second = null;
            var first = e.register(x => {
                seen.Add("first " + x);
                if (late == null) late = e.register(y => seen.Add("late " + y));   // not in this fire
                second.unregister();                                              // already out of it
            });
            second = e.register(x => seen.Add("second " + x));
            var once = e.registerOnce(x => seen.Add("once " + x));
            var thrower = e.register(x => { throw new InvalidOperationException(); });
            var last = e.register(x => seen.Add("last " + x));
            e.fire(1);
            e.fire(2);
            Assert.Equal(new[] { "first 1", "once 1", "last 1", "first 2", "last 2", "late 2" }, seen);

            var dropped = new List<int>();
            RegisterAndDrop(e, dropped);
            e.fire(3);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            e.fire(4);
            Assert.Equal(new[] { 3 }, dropped);   // a registration nobody keeps ends with it
            e.clear();
            e.fire(5);
            Assert.DoesNotContain("first 5", seen);
            GC.KeepAlive(first); GC.KeepAlive(once); GC.KeepAlive(thrower); GC.KeepAlive(last);

            var arity = new List<string>();
            var e0 = new SmartEvent();
            var e2 = new SmartEvent<int, string>();
            var e3 = new SmartEvent<int, string, bool>();
            var regs = new[] { e0.register(() => arity.Add("0")), e2.register((a, b) => arity.Add(a + b)),
                e3.registerOnce((a, b, c) => arity.Add(a + b + c)) };
            e0.fire(); e2.fire(2, "b"); e3.fire(3, "c", true); e3.fire(3, "c", false);
            Assert.Equal(new[] { "0", "2b", "3cTrue" }, arity);
            GC.KeepAlive(regs);
        }

        [Fact]
        public void EventStreamsTransformAndStop()
        {
            var gen = new Generator<int>();
            var doubled = new List<int>();
            var groups = new List<string>();
            var weak = new List<int>();
            gen.stream.map(x => x * 2).filter(x => x > 2).handle(doubled.Add);
            var unsubscribe = gen.stream.handleWithFilter(x => x % 2 == 1, x => groups.Add("odd " + x));
            var reg = gen.stream.handleWeak(weak.Add);
            var fromFutures = new List<string>();
            gen.stream.flatmap(x => Future.success("f" + x)).handle(fromFutures.Add);
            gen.push(1);
            gen.push(2);
            unsubscribe();
            reg.unregister();
            gen.push(3);
            Assert.Equal(new[] { 4, 6 }, doubled);
            Assert.Equal(new[] { "odd 1" }, groups);
            Assert.Equal(new[] { 1, 2 }, weak);
            Assert.Equal(new[] { "f1", "f2", "f3" }, fromFutures);

            var a = new Generator<object>();
            var b = new Generator<object>();
            var joined = new List<object>();
            a.stream.join<object, object>(b.stream).withCleanUp(o => joined.Add("cleaned " + o)).handle(joined.Add);
            a.push("a");
            b.push("b");
            gen.dispose();
            gen.push(4);
            Assert.Equal(new object[] { "a", "cleaned a", "b", "cleaned b" }, joined);
            Assert.Equal(2, doubled.Count);
        }

        [Fact]
        public void ExecutorsRunSubmittedWorkInOrderOnTheirThread()
        {
            var serial = new SerialExecutor();
            var done = new List<int>[4];
            var threads = Enumerable.Range(0, 4).Select(t => {
                done[t] = new List<int>();
                return new Thread(() => { for (int i = 0; i < 2000; i++) { int n = i; serial.submit(() => done[t].Add(n)); } });
            }).ToList();
            threads.ForEach(t => t.Start());
            while (threads.Any(t => t.IsAlive)) { serial.run(); serial.runAtMost(10); }
            serial.run();
            foreach (var list in done) Assert.Equal(Enumerable.Range(0, 2000), list);
            var answer = serial.submit(() => 42);
            Procedure<int> handled = serial.handleWith<int>(x => done[0].Add(x));
            handled(-1);
            Assert.False(answer.isCompleted);
            Assert.Equal(2, serial.runAtMost(5));
            Assert.Equal(42, answer.value);
            Assert.Equal(-1, done[0].Last());

            var mainThread = Thread.CurrentThread.ManagedThreadId;
            var executor = MainThreadExecutor.instance;
            int? ranOn = null;
            var result = ThreadUtil.executeInThreadWithFuture(() => Thread.Sleep(10)).currentThreadResolve();
            result.onSuccess(ok => ranOn = Thread.CurrentThread.ManagedThreadId);
            for (int i = 0; i < 200 && !result.isCompleted; i++) { Thread.Sleep(5); StandInHost.Frame(); }
            Assert.Equal(mainThread, ranOn);
            var failed = ThreadUtil.executeInThreadWithFuture(() => { throw new InvalidOperationException("worker"); });
            for (int i = 0; i < 200 && !failed.isCompleted; i++) { Thread.Sleep(5); StandInHost.Frame(); }
            Assert.Equal("worker", failed.exception.Message);
            var order = new List<int>();
            executor.submit(() => order.Add(1));
            ThreadUtil.executeInMainThread(() => order.Add(2));
            Assert.Empty(order);
            StandInHost.Frame();
            Assert.Equal(new[] { 1, 2 }, order);
        }
    }
}
