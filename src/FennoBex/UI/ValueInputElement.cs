using System;
using SynoRel;
using SynoRel.concurrent;

namespace FennoBex.UI
{
	
	/// <summary>
	/// ValueInputElement is an element that is both button-like and carries a value.
	/// This element extends from ButtonElement but carries value that can be get and set.
	/// </summary>
	public class ValueInputElement : ButtonElement
	{
		public event Action<string> onValueChange;
		protected string _currentValue;

		/// <summary>
		/// The widget reports input as a string in the first argument.
		/// </summary>
		public ValueInputElement()
		{
			setCallback("inputCallback", (s, o) => setValue((string)o[0]));
		}

		/// <summary>
		/// Chains to this(), so the input callback is registered before the default value is set.
		/// </summary>
		public ValueInputElement(string defaultValue) : this()
		{
			setValue(defaultValue);
		}

		public string currentValue
		{
			get { return _currentValue; }
			protected set
			{
				// The value must be non-null because Equals is called on it. An unchanged value
				// causes no map write and no event.
				if (!value.Equals(_currentValue))
				{
					_currentValue = value;
					this["inputValue"] = value;
					onValueChange.dispatch(value);
				}
			}
		}

		public virtual void setValue(string value)
		{
			currentValue = value;
		}
	}
}
