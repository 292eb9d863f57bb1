/*
 * Factories and combinators for futures that also report a progress value. Each builds a
 * PromiseWithProgress whose progress function reads the input futures' progress on every query, so
 * progress is computed on demand rather than pushed. reportProgressPerFrame polls a future through
 * the scheduler and passes its progress to a callback each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SynoRel.scheduler;

namespace SynoRel.concurrent
{
	public static class FutureWithProgress
	{
		/// <summary>
		/// Returns an already-resolved future; its progress reads 1.
		/// </summary>
		public static FutureWithProgress<A> success<A> (A value)
		{
			var promise = new PromiseWithProgress<A> (string.Empty);
			promise.resolve (value);
			return promise.futureWithProgress;
		}

		public static FutureWithProgress<A> failure<A> (string msg)
		{
			var promise = new PromiseWithProgress<A> (string.Empty);
			promise.reject (msg);
			return promise.futureWithProgress;
		}

		public static FutureWithProgress<A> failure<A> (Exception ex)
		{
			var promise = new PromiseWithProgress<A> (string.Empty);
			promise.reject (ex);
			return promise.futureWithProgress;
		}

		/// <summary>
		/// Only the exception's message is kept; the failure carries a new Exception, not the
		/// original type or stack.
		/// </summary>
		public static FutureWithProgress<A> exceptionToFailure<A> (Func<FutureWithProgress<A>> fn)
		{
			try {
				return fn ();
			} catch (Exception ex) {
				return failure<A> (ex.Message);
			}
		}

		public static FutureWithProgress<E> reduce<D, E> (this List<FutureWithProgress<D>> futures,
		                                                  Function<IEnumerable<D>, E> combineFn,
		                                                  Function<IEnumerable<float>, float> combineProgressFn)
		{
			// An empty list yields an immediate success, so its progress reads 1.
			if (futures.Count == 0) return success (combineFn (new D[0]));
			// The progress function is evaluated on each read of progress while p is pending,
			// combining the current progress of all inputs.
			var p = new PromiseWithProgress<E> (
				() => combineProgressFn (futures.Select (f => f.progress)));
			futures.ForEach (future => future.onComplete (v => {
				if (v.hasException)
					p.reject (v.exception);
				else {
					if (futures.TrueForAll (f => f.isSuccess))
						p.resolve (combineFn (futures.Select (f => f.value)));
				}
			}));
			return p.futureWithProgress;
		}

		public static FutureWithProgress<List<A>> sequence<A> (
			this List<FutureWithProgress<A>> futures)
		{
			// Progress is the mean of the inputs' progress: for two futures at 0.5 and 1 it reads
			// 0.75. An empty list returns from reduce before this division is reached.
			return futures.reduce (r => r.ToList (), ps => ps.Sum () / futures.Count);
		}

		public static FutureWithProgress<List<A>> sequence<A> (params FutureWithProgress<A>[] futures)
		{
			return new List<FutureWithProgress<A>> (futures).sequence ();
		}

		public static TaskCancelAction reportProgressPerFrame<A> (this FutureWithProgress<A> future,
		                                                          Procedure<float> handler)
		{
			// Reports once per frame until the future completes, then removes its schedule; the
			// returned action cancels the schedule earlier.
			TaskCancelAction cancel = null;
			Procedure act = () => {
				if (!future.isCompleted)
					handler (future.progress);
				else
					cancel ();
			};
			return cancel = SchedulerFactory.getScheduler ().addRepeatedFrameNumberSchedule (0, 1, act);
		}
	}
}
