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
            // Only marks the registration; removing it is left to the event, which sees
            // pendingRemove.
            pendingRemove = true;
            smartEvent = null;
        }
    }
}

namespace SynoRel.concurrent {
    // The same for the other arities of SmartEvent.
    public class RegistrationImpl : Registration {
        public readonly Procedure callback;
        private SmartEvent smartEvent;
        public RegistrationImpl(Procedure callback, SmartEvent smartEvent) {
            this.smartEvent = smartEvent;
            this.callback = callback;
        }

        public bool pendingRemove { get; private set; }

        public void unregister() {
            pendingRemove = true;
            smartEvent = null;
        }
    }

    public class RegistrationImpl<A, B> : Registration {
        public readonly Procedure<A, B> callback;
        private SmartEvent<A, B> smartEvent;
        public RegistrationImpl(Procedure<A, B> callback, SmartEvent<A, B> smartEvent) {
            this.smartEvent = smartEvent;
            this.callback = callback;
        }

        public bool pendingRemove { get; private set; }

        public void unregister() {
            pendingRemove = true;
            smartEvent = null;
        }
    }

    public class RegistrationImpl<A, B, C> : Registration {
        public readonly Procedure<A, B, C> callback;
        private SmartEvent<A, B, C> smartEvent;
        public RegistrationImpl(Procedure<A, B, C> callback, SmartEvent<A, B, C> smartEvent) {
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
