/*
 * Overloads for events with zero to three arguments that register a callback and pass the
 * resulting Registration to a RegistrationGroup, or to a RegistrationMap under a key, so the
 * caller keeps no separate handle. Each overload makes only that one register call and the
 * matching add.
 */
namespace SynoRel.concurrent
{
	public static class SmartEventExtension
	{
		public static void registerIntoGroup (this Event e, RegistrationGroup rg, Procedure callback)
		{
			rg.addRegistration (e.register (callback));
		}

		public static void registerIntoGroup<A> (this Event<A> e, RegistrationGroup rg, Procedure<A> callback)
		{
			rg.addRegistration (e.register (callback));
		}

		public static void registerIntoGroup<A, B> (this Event<A, B> e, RegistrationGroup rg, Procedure<A, B> callback)
		{
			rg.addRegistration (e.register (callback));
		}

		public static void registerIntoGroup<A, B, C> (this Event<A, B, C> e, RegistrationGroup rg, Procedure<A, B, C> callback)
		{
			rg.addRegistration (e.register (callback));
		}

		/// <summary>
		/// The registration is stored under key in the map rather than in a flat group.
		/// </summary>
		public static void registerIntoMap<T> (this Event e, RegistrationMap<T> rm, T key, Procedure callback)
		{
			rm.addRegistration (key, e.register (callback));
		}

		public static void registerIntoMap<T, A> (this Event<A> e, RegistrationMap<T> rm, T key, Procedure<A> callback)
		{
			rm.addRegistration (key, e.register (callback));
		}

		public static void registerIntoMap<T, A, B> (this Event<A, B> e, RegistrationMap<T> rm, T key, Procedure<A, B> callback)
		{
			rm.addRegistration (key, e.register (callback));
		}

		public static void registerIntoMap<T, A, B, C> (this Event<A, B, C> e, RegistrationMap<T> rm, T key, Procedure<A, B, C> callback)
		{
			rm.addRegistration (key, e.register (callback));
		}
	}
}
