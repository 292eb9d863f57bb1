/*
 * Subscribes a handler to an EventStream and hands the resulting registration to a
 * RegistrationGroup, or to a RegistrationGroupMap under a key, which then holds it.
 */
using SynoRel.concurrent;
using SynoRel;

namespace SynoRel
{
    public static class EventStreamExtension
    {
        public static void registerIntoGroup<A>(this EventStream<A> source, RegistrationGroup rg, Procedure<A> handler)
        {
            rg.addRegistration(source.handleWeak(handler));
        }
        public static void registerIntoGroup<A>(this EventStream<A> source, RegistrationGroup rg, Function<A, bool> condition, Procedure<A> handler)
        {
            // Routes through the static EventStream.handleWeakWithFilter so the condition travels
            // with the handler.
            rg.addRegistration(EventStream.handleWeakWithFilter(source, condition, handler));
        }

        public static void registerIntoGroupMap<A, Key>(this EventStream<A> source, RegistrationGroupMap<Key> rgm, Key key, Procedure<A> handler)
        {
            rgm.addRegistration(key, source.handleWeak(handler));
        }
    }
}
