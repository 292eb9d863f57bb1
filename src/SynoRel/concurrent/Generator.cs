/*
 * Push-based event stream owned by a Generator: push delivers a value synchronously to all current
 * subscribers. The map, filter, flatmap, grouped and groupBy operators each return a new stream
 * fed by a handler on the source. Subscribers are held in two places, a SmartEvent for handleWeak
 * registrations and a multicast delegate for handle, and push notifies both. dispose drops both,
 * after which pushes reach nobody.
 */
using System.Collections.Generic;
using SynoRel.scheduler;

namespace SynoRel.concurrent
{
	public class Generator<T> : IGenerator
	{
		readonly EventStreamImpl<T> _stream = new EventStreamImpl<T> ();

		public EventStream<T> stream {
			get { return _stream; }
		}

		public void push (T value)
		{
			_stream.push (value);
		}

		public void dispose ()
		{
			_stream.dispose ();
		}

		class EventStreamImpl<A> : EventStream<A>
		{
			/// <summary>
			/// Holds handlers added through handle; the derived streams created by the operators
			/// subscribe here.
			/// </summary>
			Procedure<A> source;

			/// <summary>
			/// Created on the first handleWeak call, so a stream without weak handlers holds no
			/// event object.
			/// </summary>
			SmartEvent<A> smartEvent;

			public void dispose ()
			{
				source = null;
				smartEvent = null;
			}

			public void push (A value)
			{
				if (smartEvent != null)
					smartEvent.fire (value);
				if (source != null)
					source.dispatch (value);
			}

			public Registration handleWeak (Procedure<A> handler)
			{
				if (smartEvent == null)
					smartEvent = new SmartEvent<A> ();

				return smartEvent.register (handler);
			}

			public void handle (Procedure<A> handler)
			{
				source += handler;
			}

			public void unhandle (Procedure<A> handler)
			{
				source -= handler;
			}

			public EventStream<B> map<B> (Function<A, B> fn)
			{
				var es = new EventStreamImpl<B> ();
				this.handle (a => es.push (fn (a)));
				return es;
			}

			/// <summary>
			/// Each source value subscribes es to the stream that fn returns, so es receives values
			/// from every inner stream produced so far.
			/// </summary>
			public EventStream<B> flatmap<B> (Function<A, EventStream<B>> fn)
			{
				var es = new EventStreamImpl<B> ();
				this.handle (a => {
					var newStream = fn (a);
					newStream.handle (es.push);
				});
				return es;
			}

			/// <summary>
			/// Only successes are forwarded; a failed future produces nothing on es.
			/// </summary>
			public EventStream<B> flatmap<B> (Function<A, Future<B>> fn)
			{
				var es = new EventStreamImpl<B> ();
				this.handle (a => {
					var newFuture = fn (a);
					newFuture.onSuccess (es.push);
				});
				return es;
			}

			public EventStream<A> filter (Function<A, bool> condition)
			{
				var es = new EventStreamImpl<A> ();
				this.handle (a => {
					if (condition (a)) es.push (a);
				});
				return es;
			}

			/// <summary>
			/// Values are buffered until size of them arrive, then the array is pushed and a fresh
			/// one is started; a partial group is held until it fills. With size 2, pushing a, b, c
			/// emits [a, b] and keeps c.
			/// </summary>
			public EventStream<A[]> grouped (int size)
			{
				var es = new EventStreamImpl<A[]> ();
				var idx = 0;
				var arr = new A[size];
				this.handle (a => {
					arr[idx] = a;
					idx += 1;
					if (idx == size) {
						es.push (arr);
						arr = new A[size];
						idx = 0;
					}
				});
				return es;
			}

			public EventStream<KeyValuePairCV<K, EventStream<A>>> groupBy<K> (Function<A, K> classifier)
			{
				var es = new EventStreamImpl<KeyValuePairCV<K, EventStream<A>>> ();
				var dict = new Dictionary<K, EventStreamImpl<A>> ();
				this.handle (a => {
					K key = classifier (a);
					EventStreamImpl<A> subEs;
					// The pair for a new key is pushed before the first value reaches subEs, so a
					// handler attached on receiving the pair also sees that value.
					if (!dict.TryGetValue (key, out subEs)) {
						subEs = new EventStreamImpl<A> ();
						dict[key] = subEs;
						es.push (new KeyValuePairImpl<K, EventStream<A>> (
							key, subEs));
					}
					subEs.push (a);
				});
				return es;
			}
		}
	}
}
