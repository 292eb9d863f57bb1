/*
 * Extension helpers and factories for Future values: timeouts, recovery, pairing, reduction and
 * ordered sequencing, plus two already-completed implementations, Success and Failure. Most
 * combinators create a Promise, subscribe to the source futures' success, failure or completion
 * callbacks, and return that promise's future, so results arrive through callbacks rather than by
 * blocking. The timeout helpers share one scheduler, which is created on first use. Success and
 * Failure run handlers synchronously when they are registered, so code chained on them runs at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoRel.datastructure;
using SynoRel.scheduler;

namespace SynoRel.concurrent
{
	public static class Future
	{
		/// <summary>
		/// Created on the first access of scheduler and reused by every later timeout.
		/// </summary>
		static IScheduler _scheduler;

		static IScheduler scheduler {
			get { return _scheduler ?? (_scheduler = SchedulerFactory.makeScheduler ()); }
		}

		/// <summary>
		/// After seconds, resolves with default(T) unless f completed first. The first completion
		/// wins because a Promise ignores any later resolve or reject call.
		/// </summary>
		public static Future<T> resolveAfter<T> (this Future<T> f, float seconds)
		{
			return f.completeAfter (seconds,
				promise => promise.resolve (default(T)));
		}

		public static Future<T> recoverWith<T> (this Future<T> f,
		                                        Function<Exception, Future<T>> fn)
		{
			var p = new Promise<T> (string.Empty);
			// A failure is replaced by the future returned from fn; if that future also fails, the
			// result fails with its exception.
			f.onFailure ((e) => {
				p.completeWithFuture (fn (e));
			});
			f.onSuccess (r => {
				p.resolve (r);
			});
			return p.future;
		}

		/// <summary>
		/// Works like resolveAfter, but rejects with a timeout exception whose message includes f
		/// and the delay.
		/// </summary>
		public static Future<T> rejectAfter<T> (this Future<T> f, float seconds)
		{
			return f.completeAfter (seconds,
				promise => promise.reject (new Exception (
					f + " timeout after " + seconds + " seconds.")));
		}

		/// <summary>
		/// Resolves with a Pair built from a's value then b's value once both succeed. Whichever
		/// future fails first rejects the result, and a later failure is ignored.
		/// </summary>
		public static Future<Pair<A, B>> pipeWith<A, B> (this Future<A> a, Future<B> b)
		{
			var p = new Promise<Pair<A, B>> (string.Empty);
			a.onSuccess (r => {
				b.onSuccess (o => {
					p.resolve (new Pair<A, B> (r, o));
				});
			});
			b.onFailure (e => p.reject (e));
			a.onFailure (e => p.reject (e));
			return p.future;
		}

		/// <summary>
		/// Races f against a timer: the timer's proc and f's own outcome both try to complete the
		/// same promise, and only the first takes effect. An f that has already completed is
		/// returned as is, with no timer scheduled.
		/// </summary>
		static Future<T> completeAfter<T> (this Future<T> f, float seconds,
		                                   Procedure<Promise<T>> proc)
		{
			if (f.isCompleted) return f;

			var promise = new Promise<T> (string.Empty);
			scheduler.addFixTimeSchedule (seconds,
				() => proc (promise));
			promise.completeWithFuture (f);
			return promise.future;
		}

		public static Future<A> success<A> (A value)
		{
			return new Success<A> (value);
		}

		public static Future<A> failure<A> (Exception ex)
		{
			return new Failure<A> (ex);
		}

		public static Future<A> failure<A> (string msg)
		{
			return new Failure<A> (new Exception (msg));
		}

		public static Future<object> asAny<A> (this Future<A> future)
		{
			return future.map (a => (object)a);
		}

		public static FutureWithProgress<object> asAny<A> (this FutureWithProgress<A> future)
		{
			return future.map (a => (object)a);
		}

		/// <summary>
		/// Array form of the list reduce below.
		/// </summary>
		public static Future<E> reduce<D, E> (Function<IEnumerable<D>, E> combineFn,
		                                      params Future<D>[] futures)
		{
			return futures.ToList<Future<D>> ().reduce (combineFn);
		}

		/// <summary>
		/// Resolves true only if every future succeeds with true; any failure rejects the result
		/// instead of yielding false.
		/// </summary>
		public static Future<bool> allTrue (
			this List<Future<bool>> futures)
		{
			return futures.reduce (bools => bools.All (b => b));
		}

		public static Future<bool> allTrue (
			params Future<bool>[] futures)
		{
			return reduce (bools => bools.All (b => b), futures);
		}

		public static Future<E> reduce<D, E> (this List<Future<D>> futures,
		                                      Function<IEnumerable<D>, E> combineFn)
		{
			// An empty list yields an immediate success with the combined empty result.
			if (futures.Count == 0) return success (combineFn (new D[0]));
			var p = new Promise<E> (string.Empty);
			// Every completion re-checks all futures; the first failure rejects, and only the last
			// success sees all succeeded and resolves.
			futures.ForEach (future => future.onComplete (v => {
				if (v.hasException)
					p.reject (v.exception);
				else {
					if (futures.TrueForAll (f => f.isSuccess))
						p.resolve (combineFn (futures.Select (f => f.value)));
				}
			}));
			return p.future;
		}

		/// <summary>
		/// Collects the values in list order; an empty list gives an immediately successful empty
		/// list.
		/// </summary>
		public static Future<List<A>> sequence<A> (
			this List<Future<A>> futures)
		{
			int last = futures.Count - 1;
			if (last < 0) return success (new List<A> ());
			return sequence (futures, last, last);
		}

		/// <summary>
		/// Recurses from idx down to 0, then appends values on the way back up. For three futures:
		/// step 0 maps f0 to [v0], step 1 waits for it and appends v1, step 2 appends v2, giving
		/// [v0, v1, v2]. A failure at any index skips the later maps and passes on. Recursion depth
		/// equals the list length.
		/// </summary>
		static Future<List<A>> sequence<A> (List<Future<A>> futures,
		                                    int idx, int last)
		{

			if (idx == 0)
				return futures[0].map (a => {
					var results = new List<A> ();
					results.Add (a);
					return results;
				});
			return sequence (futures, idx - 1, last).flatmap (la =>
				futures[idx].map (a => {
					la.Add (a);
					return la;
				})
			);

		}

		/// <summary>
		/// Turns a synchronous throw from fn into a failed future, so callers handle failure only
		/// through callbacks.
		/// </summary>
		public static Future<A> exceptionToFailure<A> (Func<Future<A>> fn)
		{
			try {
				return fn ();
			} catch (Exception ex) {
				return failure<A> (ex);
			}
		}

		/// <summary>
		/// Already-resolved future: handlers run at once, onFailure ignores its handler, and
		/// exception is always null.
		/// </summary>
		class Success<A> : Future<A>
		{
			public Success (A value)
			{
				this.value = value;
			}

			public string message { get; set; }

			public A value { get; private set; }

			public Exception exception {
				get { return null; }
			}

			public bool isCompleted {
				get { return true; }
			}

			public bool isSuccess {
				get { return true; }
			}

			public bool isFailure {
				get { return false; }
			}

			/// <summary>
			/// Runs fn as a side effect, then returns a fresh Success with the same value.
			/// </summary>
			public Future<A> andThen (Procedure<Validation<A>> fn)
			{
				fn (new ValidationImpl<A> (value));
				return new Success<A> (value);
			}

			public Future<B> map<B> (Function<A, B> fn)
			{
				return new Success<B> (fn (value));
			}

			public Future<B> flatmap<B> (Function<A, Future<B>> fn)
			{
				return fn (value);
			}

			public void onComplete (Procedure<Validation<A>> handler)
			{
				handler (new ValidationImpl<A> (value));
			}

			public void onSuccess (Procedure<A> handler)
			{
				handler (value);
			}

			public void onFailure (Procedure<Exception> handler)
			{
				
			}
		}

		/// <summary>
		/// Already-rejected future: reading value rethrows the stored exception, map and flatmap
		/// skip their function and carry the exception forward, and onSuccess ignores its handler.
		/// </summary>
		class Failure<A> : Future<A>
		{
			public Failure (Exception ex)
			{
				exception = ex;
			}

			public string message { get; set; }

			public A value { get { throw exception; } }

			public Exception exception { get; private set; }

			public bool isCompleted {
				get { return true; }
			}

			public bool isSuccess {
				get { return false; }
			}

			public bool isFailure {
				get { return true; }
			}

			public Future<A> andThen (Procedure<Validation<A>> fn)
			{
				fn (new ValidationImpl<A> (exception));
				return new Failure<A> (exception);
			}

			public Future<B> map<B> (Function<A, B> fn)
			{
				return new Failure<B> (exception);
			}

			public Future<B> flatmap<B> (Function<A, Future<B>> fn)
			{
				return new Failure<B> (exception);
			}

			public void onComplete (Procedure<Validation<A>> handler)
			{
				handler (new ValidationImpl<A> (exception));
			}

			public void onSuccess (Procedure<A> handler)
			{

			}

			public void onFailure (Procedure<Exception> handler)
			{
				handler (exception);
			}
		}
	}
}
