/*
 * Events of zero to three arguments, all built on the one-argument SmartEvent. Fire walks a fixed
 * snapshot of the list, purging waits while any fire runs, and register purges in batches at a
 * doubling threshold.
 */
using System;
using System.Collections.Generic;
using SynoRel.datastructure;

namespace SynoRel.concurrent
{
	/// <summary>
	/// Holds its registrations weakly: a subscription lives as long as the Registration the caller
	/// keeps. A fire calls, in order, the registrations live when it began; unregister only flags
	/// a registration, and flagged or collected ones are dropped once no fire is running.
	/// </summary>
	public class SmartEvent<A> : Event<A>
	{
		List<WeakReference<RegistrationImpl<A>>> regs = new List<WeakReference<RegistrationImpl<A>>> ();
		int firing;
		/// <summary>
		/// This is the count at which register next purges. It resets to twice the survivors, at
		/// least 16. Example: 40 survivors set it to 80.
		/// </summary>
		int purgeAt = 16;

		public void fire (A a)
		{
			// Fixing the list and count up front means registrations added mid-fire wait for the
			// next fire. A clear mid-fire swaps in a new list and does not cut this pass short.
			var list = regs;
			int n = list.Count;
			firing++;
			try {
				for (int i = 0; i < n; i++) {
					RegistrationImpl<A> reg;
					if (!list [i].TryGetTarget (out reg) || reg.pendingRemove)
						continue;
					// A throwing callback is logged and the remaining ones still run.
					try {
						reg.callback (a);
					} catch (Exception e) {
						LogUtil.logException (e);
					}
				}
			} finally {
				// Nested fires from inside callbacks count up, so entries are removed, and indices
				// shift, only when the outermost fire ends.
				if (--firing == 0)
					purge (list);
			}
		}

		public Registration register (Procedure<A> callback)
		{
			if (firing == 0 && regs.Count >= purgeAt) {
				purge (regs);
				purgeAt = Math.Max (16, regs.Count * 2);
			}
			var reg = new RegistrationImpl<A> (callback, this);
			regs.Add (new WeakReference<RegistrationImpl<A>> (reg));
			return reg;
		}

		public Registration registerOnce (Procedure<A> callback)
		{
			RegistrationImpl<A> reg = null;
			// The wrapper unregisters itself before calling back, so a nested fire from inside the
			// callback skips it.
			return reg = (RegistrationImpl<A>)register (a => {
				reg.unregister ();
				callback (a);
			});
		}

		public void clear ()
		{
			regs = new List<WeakReference<RegistrationImpl<A>>> ();
		}

		static void purge (List<WeakReference<RegistrationImpl<A>>> list)
		{
			list.RemoveAll (w => {
				RegistrationImpl<A> reg;
				return !w.TryGetTarget (out reg) || reg.pendingRemove;
			});
		}
	}

	/// <summary>
	/// The other arities pass their arguments through a SmartEvent of one argument.
	/// </summary>
	public class SmartEvent : Event
	{
		readonly SmartEvent<bool> inner = new SmartEvent<bool> ();

		public void fire () { inner.fire (true); }

		public Registration register (Procedure callback) { return inner.register (x => callback ()); }

		public Registration registerOnce (Procedure callback) { return inner.registerOnce (x => callback ()); }

		public void clear () { inner.clear (); }
	}

	public class SmartEvent<A, B> : Event<A, B>
	{
		readonly SmartEvent<Pair<A, B>> inner = new SmartEvent<Pair<A, B>> ();

		public void fire (A a, B b) { inner.fire (new Pair<A, B> (a, b)); }

		public Registration register (Procedure<A, B> callback) { return inner.register (p => callback (p.a, p.b)); }

		public Registration registerOnce (Procedure<A, B> callback) { return inner.registerOnce (p => callback (p.a, p.b)); }

		public void clear () { inner.clear (); }
	}

	public class SmartEvent<A, B, C> : Event<A, B, C>
	{
		readonly SmartEvent<Pair<Pair<A, B>, C>> inner = new SmartEvent<Pair<Pair<A, B>, C>> ();

		public void fire (A a, B b, C c) { inner.fire (new Pair<Pair<A, B>, C> (new Pair<A, B> (a, b), c)); }

		public Registration register (Procedure<A, B, C> callback) { return inner.register (p => callback (p.a.a, p.a.b, p.b)); }

		public Registration registerOnce (Procedure<A, B, C> callback) { return inner.registerOnce (p => callback (p.a.a, p.a.b, p.b)); }

		public void clear () { inner.clear (); }
	}
}
