/*
 * Exposes one state value of a struct type, such as an enum, as a UI element. Setting it stores
 * the value's string form under "state", raises onChangeStateEvent, and then calls the
 * onChangeState hook.
 */
using System;
using SynoRel;

namespace FennoBex.UI
{
	
	public class StateControl<T> : UIElement
		where T : struct, IConvertible, IComparable, IFormattable
	{
		private T _currentState;
		
		public StateControl() { }

		public StateControl(T state) { currentState = state; }

		public event Action<T> onChangeStateEvent;

		public T currentState
		{
			get { return _currentState; }
			set
			{
				_currentState = value;
				this["state"] = _currentState.ToString();
				onChangeStateEvent.dispatch(_currentState);
				onChangeState(_currentState);
			}
		}

		protected virtual void onChangeState(T state)
		{
		}
	}

}
