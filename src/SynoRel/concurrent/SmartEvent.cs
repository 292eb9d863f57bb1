using System;
using System.Collections.Generic;

namespace SynoRel.concurrent
{
	/// <summary>
	/// Holds its registrations weakly: a subscription lives as long as the Registration the caller
	/// keeps. A fire calls, in order, the registrations live when it began; unregister only flags
	/// a registration, and flagged or collected ones are dropped once no fire is running.
	/// </summary>
	public abstract class SmartEventBase<R> where R : class
	{
		List<WeakReference<R>> regs = new List<WeakReference<R>> ();
		int firing;
		int purgeAt = 16;

		protected abstract bool isRemoved (R reg);

		protected R add (R reg)
		{
			if (firing == 0 && regs.Count >= purgeAt) {
				purge (regs);
				purgeAt = Math.Max (16, regs.Count * 2);
			}
			regs.Add (new WeakReference<R> (reg));
			return reg;
		}

		public void clear ()
		{
			regs = new List<WeakReference<R>> ();
		}

		protected void fireEach (Procedure<R> call)
		{
			var list = regs;
			int n = list.Count;
			firing++;
			try {
				for (int i = 0; i < n; i++) {
					R reg;
					if (!list [i].TryGetTarget (out reg) || isRemoved (reg))
						continue;
					try {
						call (reg);
					} catch (Exception e) {
						LogUtil.logException (e);
					}
				}
			} finally {
				if (--firing == 0)
					purge (list);
			}
		}

		void purge (List<WeakReference<R>> list)
		{
			list.RemoveAll (w => {
				R reg;
				return !w.TryGetTarget (out reg) || isRemoved (reg);
			});
		}
	}

	public class SmartEvent : SmartEventBase<RegistrationImpl>, Event
	{
		protected override bool isRemoved (RegistrationImpl reg) { return reg.pendingRemove; }

		public void fire ()
		{
			fireEach (r => r.callback ());
		}

		public Registration register (Procedure callback)
		{
			return add (new RegistrationImpl (callback, this));
		}

		public Registration registerOnce (Procedure callback)
		{
			RegistrationImpl reg = null;
			return reg = (RegistrationImpl)register (() => {
				reg.unregister ();
				callback ();
			});
		}
	}

	public class SmartEvent<A> : SmartEventBase<RegistrationImpl<A>>, Event<A>
	{
		protected override bool isRemoved (RegistrationImpl<A> reg) { return reg.pendingRemove; }

		public void fire (A a)
		{
			fireEach (r => r.callback (a));
		}

		public Registration register (Procedure<A> callback)
		{
			return add (new RegistrationImpl<A> (callback, this));
		}

		public Registration registerOnce (Procedure<A> callback)
		{
			RegistrationImpl<A> reg = null;
			return reg = (RegistrationImpl<A>)register (a => {
				reg.unregister ();
				callback (a);
			});
		}
	}

	public class SmartEvent<A, B> : SmartEventBase<RegistrationImpl<A, B>>, Event<A, B>
	{
		protected override bool isRemoved (RegistrationImpl<A, B> reg) { return reg.pendingRemove; }

		public void fire (A a, B b)
		{
			fireEach (r => r.callback (a, b));
		}

		public Registration register (Procedure<A, B> callback)
		{
			return add (new RegistrationImpl<A, B> (callback, this));
		}

		public Registration registerOnce (Procedure<A, B> callback)
		{
			RegistrationImpl<A, B> reg = null;
			return reg = (RegistrationImpl<A, B>)register ((a, b) => {
				reg.unregister ();
				callback (a, b);
			});
		}
	}

	public class SmartEvent<A, B, C> : SmartEventBase<RegistrationImpl<A, B, C>>, Event<A, B, C>
	{
		protected override bool isRemoved (RegistrationImpl<A, B, C> reg) { return reg.pendingRemove; }

		public void fire (A a, B b, C c)
		{
			fireEach (r => r.callback (a, b, c));
		}

		public Registration register (Procedure<A, B, C> callback)
		{
			return add (new RegistrationImpl<A, B, C> (callback, this));
		}

		public Registration registerOnce (Procedure<A, B, C> callback)
		{
			RegistrationImpl<A, B, C> reg = null;
			return reg = (RegistrationImpl<A, B, C>)register ((a, b, c) => {
				reg.unregister ();
				callback (a, b, c);
			});
		}
	}
}
