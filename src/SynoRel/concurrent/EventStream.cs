/*
 * Extension methods that combine and consume EventStream subscriptions: merging streams, filtered
 * handling, waiting for one message as a Future, and chaining a clean-up step. The await methods
 * tie removal of their handler to the completion of their promise.
 */
using FennoBex;
using UnityEngine;

namespace SynoRel.concurrent
{
	public static class EventStream
	{
        public delegate void UnsubscribeAction ();


		/// <summary>
		/// Every source pushes into one Generator whose stream is returned; the subscriptions use
		/// handle and nothing here removes them.
		/// </summary>
		public static EventStream<Base> join<A, Base> (this EventStream<A> self, params EventStream<Base>[] others)
			where A : Base
		{
			Generator<Base> gen = new Generator<Base> ();
			self.handle (new Procedure<A> (a => gen.push (a)));
			for (int i = 0; i < others.Length; i++) {
				others [i].handle (new Procedure<Base> (gen.push));
            }
			return gen.stream;
		}

		public static UnsubscribeAction handleWithFilter<A> (
			this EventStream<A> self, Function<A, bool> condition, Procedure<A> handler)
		{
			Procedure<A> conditionalHandler = new Procedure<A> (delegate(A a) {
				if (condition (a)) {
					handler (a);
				}
			});
			self.handle (conditionalHandler);
			// The returned action removes the wrapping delegate, not handler itself, since the
			// wrapper is what was registered.
			return () => self.unhandle (conditionalHandler);
		}

		public static Future<T> awaitMessage<T> (this EventStream<T> self, float timeout)
		{
			return Future.rejectAfter (awaitMessage (self), timeout);
		}

		public static Future<T> awaitMessage<T> (this EventStream<T> self)
		{
			Promise<T> p = new Promise<T> (string.Empty);
			// The isCompleted guard lets only the first message resolve the promise; later ones
			// are ignored.
			Procedure <T> handler = new Procedure<T>((T a) => {
				if (!p.isCompleted) 
					p.resolve (a);
			});

			// The handler is removed on any completion of the future, resolved or not.
			p.future.onComplete(new Procedure<Validation<T>> ((Validation<T> x) => self.unhandle (handler)));
			self.handle (handler);

			return p.future;
		}

        public static Future<T> awaitMessageWithFilter<T> (this EventStream<T> self, Function<T, bool> condition, float timeout)
        {
			return Future.rejectAfter (awaitMessageWithFilter(self, condition), timeout);
		}

		public static Future<T> awaitMessageWithFilter<T> (this EventStream<T> self, Function<T, bool> condition)
		{
			Promise<T> p = new Promise<T> (string.Empty);
			Procedure <T> handler = new Procedure<T>((T a) => {
				if (!p.isCompleted) 
					p.resolve (a);
			});

			UnsubscribeAction unhandle = self.handleWithFilter (condition, handler);
			p.future.onComplete (new Procedure<Validation<T>> ((Validation<T> x) => unhandle ()));

			return p.future;
		}

		public static Registration
        handleWeakWithFilter<A> (this EventStream<A> self, Function<A, bool> condition, Procedure<A> handler)
		{
			return self.handleWeak (new Procedure<A> (delegate(A a) {
				if (condition (a)) {
					handler (a);
				}
			}));
		}
		

		public static EventStream<A> withCleanUp<A> (this EventStream<A> self, Procedure<A> cleanUp)
		{
			Generator<A> gen = new Generator<A> ();
            self.handle (new Procedure<A> (delegate (A a) {
            	gen.push (a);
				// cleanUp runs for each value after gen.push returns.
				cleanUp (a);
			}));

			return gen.stream;
		}

	}
}
