/*
 * Queue of procedures that any thread can submit to; they run one after another only when a thread
 * calls run, doRun or runAtMost, on that thread.
 */
using System.Collections.Generic;
using System.Linq;

namespace SynoRel.concurrent
{
	public static class SerialExecutorExtension
	{
		/// <summary>
		/// The returned future resolves with fn's result when the executor runs the task.
		/// </summary>
		public static Future<T> submit<T> (this ISerialExecutor self, Function<T> fn)
		{
			var promise = new Promise<T> ();
			self.submit (() => promise.resolve (fn ()));
			return promise.future;
		}
	}

	public class SerialExecutor : ISerialExecutor
	{
		Queue<Procedure> tasks = new Queue<Procedure> ();
		readonly object gate = new object ();

		/// <summary>
		/// Wraps handler so each call is queued rather than run on the caller's thread.
		/// </summary>
		public Procedure<A> handleWith<A> (Procedure<A> handler)
		{
			return a => submit (() => handler (a));
		}

		public void submit (Procedure fn)
		{
			lock (gate) {
				tasks.Enqueue (fn);
			}
		}

		public void run ()
		{
			// Repeats batches until a check finds the queue empty, so work queued by running tasks
			// also runs.
			while (doRun())
				;
		}

		public bool doRun ()
		{
			Queue<Procedure> temp;
			lock (gate) {
				if (tasks.Count == 0) return false;
				// Swaps in a new queue under the lock and runs the old batch outside it, so tasks
				// can submit more work without blocking; that work runs in the next batch.
				temp = tasks;
				tasks = new Queue<Procedure> ();
			}
			while (temp.Count > 0)
				temp.Dequeue () ();

			return true;
		}

		/// <summary>
		/// Dequeues up to n tasks under the lock, runs them outside it and returns how many ran:
		/// with 5 queued and n = 3, three run and 3 is returned.
		/// </summary>
		public int runAtMost (int n)
		{
			var toBeExecuted = new List<Procedure> (); 
			lock (gate)
				for (int i = 0; tasks.Count > 0 && i < n; i++)
					toBeExecuted.Add (tasks.Dequeue ());
			for (int i = 0; i < toBeExecuted.Count; i++)
				toBeExecuted[i] ();
			return toBeExecuted.Count ();
		}
	}
}
