/*
 * Write side of a single-assignment result: a Promise is resolved or rejected at most once, and
 * FutureImpl is the read side that exposes its state and registers callbacks on it. Callbacks are
 * stored in three events, fired on completion in the order completed, then fullfilled or rejected,
 * and cleared afterwards; a callback added after completion runs immediately instead. Combinators
 * on FutureImpl create a new Promise and complete it from the source's outcome. PromiseLogging
 * lists result types whose unhandled rejections get no warning.
 */
using System;
using System.Collections.Generic;

namespace SynoRel.concurrent
{
	public static class PromiseLogging
	{
		/// <summary>
		/// Listing a type here silences the unhandled-rejection warning for promises of that type.
		/// </summary>
		public static HashSet<Type> mutedTypes = new HashSet<Type> ();

		public static void mute (Type type)
		{
			mutedTypes.Add (type);
		}
	}

	public class Promise<A>
	{
		static bool _muteInited = false;

		static bool _mutedReject = false;

		/// <summary>
		/// Read from mutedTypes once per closed generic type and then cached, so muting a type
		/// after one of its promises has been rejected has no effect for that type.
		/// </summary>
		static bool mutedReject {
			get {
				if (!_muteInited) {
					_mutedReject = PromiseLogging.mutedTypes.Contains (typeof(A));
					_muteInited = true;
				}
				return _mutedReject;
			}
		}

		protected Future<A> f;

		public string message;

		public Promise (string message = "")
		{
			this.message = message;
			isCompleted = false;
			isRejected = false;
			isResolved = false;
		}

		public ValidationImpl<A> value { get; private set; }

		public bool isCompleted { get; private set; }

		public bool isRejected { get; private set; }

		public bool isResolved { get; private set; }

		public virtual Future<A> future {
			get {
				if (f == null)
					f = new FutureImpl<A> (this);
				return f;
			}
		}

		event Procedure<A> fullfilled;

		event Procedure<Exception> rejected;

		event Procedure<Validation<A>> completed;

		public void resolve (A result)
		{
			// Calls after the first completion are ignored, which lets several sources race to
			// complete one promise.
			if (!isCompleted) {
				isResolved = true;
				complete (new ValidationImpl<A> (result));
				if (fullfilled != null) {
					fullfilled (result);
					fullfilled = null;
				}
				clearEvents ();
			}
		}

		public void reject (Exception ex)
		{
			if (!isCompleted) {
				isRejected = true;
				complete (new ValidationImpl<A> (ex));
				if (rejected != null) {
					rejected (ex);
				} else if (!mutedReject && completed == null) {
					LogUtil.logWarning ("Unhandled Promise Failure Type: " + typeof(A) + " Message: " + ex.Message);
				}
				clearEvents ();
			}
		}

		public void reject (string msg)
		{
			reject (new Exception (msg));
		}

		/// <summary>
		/// Stores the result before firing completed, so handlers that read the future see it as
		/// finished.
		/// </summary>
		void complete (ValidationImpl<A> result)
		{
			isCompleted = true;
			value = result;
			if (completed != null)
				completed (result);
		}

		/// <summary>
		/// Subscribes to both outcomes; if this promise has already been completed, the forwarded
		/// result is dropped.
		/// </summary>
		public void completeWithFuture (Future<A> future)
		{
			future.onSuccess (resolve);
			future.onFailure (reject);
		}

		public void completeWith (Validation<A> validation)
		{
			if (validation.hasException)
				reject (validation.exception);
			else
				resolve (validation.value);
		}

		protected virtual void clearEvents ()
		{
			fullfilled = null;
			rejected = null;
			completed = null;
		}

		/// <summary>
		/// Each combinator returns a new future that mirrors the outcome: failures pass through
		/// unchanged, and successes go through the given function.
		/// </summary>
		internal class FutureImpl<C> : Future<C>
		{
			protected Promise<C> promise { get; set; }

			public string message { get; set; }

			public FutureImpl (Promise<C> promise)
			{
				this.promise = promise;
				message = promise.message;
			}

			/// <summary>
			/// fn runs for either outcome, then the same value or exception is passed to the
			/// returned future.
			/// </summary>
			public Future<C> andThen (Procedure<Validation<C>> fn)
			{
				var p = new Promise<C> (string.Empty);
				promise.future.onComplete (v => {
					fn (v);
					if (v.hasException)
						p.reject (v.exception);
					else
						p.resolve (v.value);
				});
				return p.future;
			}

			public Future<D> map<D> (Function<C, D> fn)
			{
				var p = new Promise<D> (string.Empty);
				promise.future.onComplete (v => {
					if (v.hasException)
						p.reject (v.exception);
					else
						p.resolve (fn (v.value));
				});
				return p.future;
			}

			public Future<D> flatmap<D> (Function<C, Future<D>> fn)
			{
				var p = new Promise<D> (string.Empty);
				promise.future.onComplete (v => {
					if (v.hasException)
						p.reject (v.exception);
					else
						p.completeWithFuture (fn (v.value));
				});
				return p.future;
			}

			/// <summary>
			/// Throws the stored exception for a rejected promise and a generic exception while the
			/// promise is still pending.
			/// </summary>
			public C value {
				get {
					if (promise.isResolved)
						return promise.value.value;
					else if (promise.isRejected)
						throw promise.value.exception;
					else
						throw new Exception ("incomplete future");
				}
			}

			public bool isCompleted {
				get { return promise.isCompleted; }
			}

			public bool isSuccess {
				get { return promise.isResolved; }
			}

			public bool isFailure {
				get { return promise.isRejected; }
			}

			public Exception exception {
				get { return promise.value == null ? null : promise.value.exception; }
			}

			public void onComplete (Procedure<Validation<C>> handler)
			{
				// When the promise is already complete, the handler runs synchronously and
				// unwrapped. A pending registration is wrapped, so an exception the handler throws
				// goes to LogUtil.logException instead of to the code that completes the promise.
				if (promise.isCompleted)
					handler (promise.value);
				else
					promise.completed += handler.tryCatch (LogUtil.logException);
			}

			public void onSuccess (Procedure<C> handler)
			{
				// A promise that completed by rejection never calls a success handler.
				if (promise.isCompleted) {
					if (promise.isResolved)
						handler (promise.value.value);
				} else {
					promise.fullfilled += handler.tryCatch (LogUtil.logException);
				}
			}

			public void onFailure (Procedure<Exception> handler)
			{
				if (promise.isCompleted) {
					if (promise.isRejected)
						handler (promise.value.exception);
				} else
					promise.rejected += handler.tryCatch (LogUtil.logException);
			}
		}
	}
}
