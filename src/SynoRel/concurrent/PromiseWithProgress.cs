/*
 * Promise whose future also reports a progress number, read on demand from a function supplied at
 * construction or through setProgressFn. future and futureWithProgress return the same
 * FutureWithProgressImpl instance. Progress is 1 once the promise completes and 0 while pending
 * with no function set; the function is dropped on completion together with the event handlers.
 * Its map, flatmap and combine build new progress promises whose progress functions transform this
 * future's progress.
 */
namespace SynoRel.concurrent
{
	public class PromiseWithProgress<A> : Promise<A>
	{
		Function<float> getProgress;

		public PromiseWithProgress (string message = "")
			: base (message)
		{
		}

		public PromiseWithProgress (Function<float> getProgress)
			: base (string.Empty)
		{
			setProgressFn (getProgress);
		}

		public void setProgressFn (Function<float> progressFn)
		{
			getProgress = progressFn;
		}

		FutureWithProgressImpl<A> _fwp;

		FutureWithProgressImpl<A> fwp {
			get {
				if (_fwp == null)
					_fwp = new FutureWithProgressImpl<A> (this);
				return _fwp;
			}
		}

		public override Future<A> future { get { return fwp; } }

		public FutureWithProgress<A> futureWithProgress { get { return fwp; } }

		/// <summary>
		/// Copies both the outcome and the live progress of the given future.
		/// </summary>
		public void completeWith (FutureWithProgress<A> future)
		{
			completeWith (future, () => future.progress);
		}

		public void completeWith (FutureWithProgress<A> future, Function<float> progressFn)
		{
			setProgressFn (progressFn);
			completeWithFuture (future);
		}

		/// <summary>
		/// After completion progress reads 1 from isCompleted, so the function is no longer needed.
		/// </summary>
		protected override void clearEvents ()
		{
			getProgress = null;
			base.clearEvents ();
		}

		internal class FutureWithProgressImpl<C> : FutureImpl<C>, FutureWithProgress<C>
		{
			PromiseWithProgress<C> promiseWithProgress;

			public FutureWithProgressImpl (PromiseWithProgress<C> promise)
				: base (promise)
			{
				this.promiseWithProgress = promise;
			}

			protected new Promise<C> promise {
				get { return promiseWithProgress; }
			}

			public float progress {
				get {
					if (isCompleted)
						return 1f;

					return promiseWithProgress.getProgress == null ?
						0f : promiseWithProgress.getProgress ();
				}
			}

			public FutureWithProgress<D> map<D> (Function<C, D> fn)
			{
				return map (fn, f => f);
			}

			public FutureWithProgress<D> map<D> (Function<C, D> mapFn, Function<float, float> mapProgressFn)
			{
				// While pending, the result's progress is mapProgressFn applied to this future's
				// progress: with f => f * 0.5 and this future at 0.4, p reads 0.2.
				var p = new PromiseWithProgress<D> (() => mapProgressFn (progress));
				onComplete (v => {
					if (v.hasException)
						p.reject (v.exception);
					else
						p.resolve (mapFn (v.value));
				});
				return p.futureWithProgress;
			}

			public FutureWithProgress<D> flatmap<D> (Function<C, Future<D>> flatMapFn)
			{
				return flatmap (flatMapFn, f => f);
			}

			public FutureWithProgress<D> flatmap<D> (Function<C, Future<D>> flatMapFn, Function<float, float> mapProgressFn)
			{
				// Progress follows only this future; once it completes while futureD is still
				// pending, p reports mapProgressFn(1).
				var p = new PromiseWithProgress<D> (() => mapProgressFn (progress));
				onComplete (v => {
					if (v.hasException)
						p.reject (v.exception);
					else {
						var futureD = flatMapFn (v.value);
						futureD.onComplete (vc => {
							if (vc.hasException)
								p.reject (vc.exception);
							else p.resolve (vc.value);
						});
					}
				});
				return p.futureWithProgress;
			}

			/// <summary>
			/// Resolves once both succeed: whichever finishes second finds the other already
			/// successful and calls combineFn, and either failure rejects. Progress is
			/// combineProgressFn over both current values; averaging 0.2 and 0.6, for example,
			/// gives 0.4.
			/// </summary>
			public FutureWithProgress<E> combine<D, E> (FutureWithProgress<D> futureD,
			                                            Function<C, D, E> combineFn,
			                                            Function<float, float, float> 
			                                            combineProgressFn)
			{
				var p = new PromiseWithProgress<E> (() => combineProgressFn (this.progress, futureD.progress));
				this.onComplete (v => {
					if (v.hasException)
						p.reject (v.exception);
					else if (futureD.isSuccess)
						p.resolve (combineFn (v.value, futureD.value));
				});
				futureD.onComplete (v => {
					if (v.hasException)
						p.reject (v.exception);
					else if (this.isSuccess)
						p.resolve (combineFn (this.value, v.value));
				});
				return p.futureWithProgress;
			}
		}
	}
}
