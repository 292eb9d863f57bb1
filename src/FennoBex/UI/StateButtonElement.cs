/*
 * Holds a button's current state and writes its ToString form into the state property on each set.
 */
namespace FennoBex.UI
{
    public class StateButtonElement<T> : ButtonElement {

        private T _currentState;
        public T currentState {
            get { return _currentState; }
            set {
                _currentState = value;
                this["state"] = _currentState.ToString();
            }
        }

    }
}
