/*
 * Pairs a callback with its SmartEvent. unregister only sets pendingRemove and drops the event
 * reference; it does not detach itself from the event.
 */
namespace SynoRel.concurrent {
    public class RegistrationImpl<A> : Registration {
        public readonly Procedure<A> callback;
        private SmartEvent<A> smartEvent;
        public RegistrationImpl(Procedure<A> callback, SmartEvent<A> smartEvent) {
            this.smartEvent = smartEvent;
            this.callback = callback;
        }

        public bool pendingRemove { get; private set; }

        public void unregister() {
            pendingRemove = true;
            smartEvent = null;
        }
    }
}
