/*
 * Tracks a toggle's boolean and reacts to the view's "toggle" callback. It calls _onToggle and
 * then onToggle only when the value changes.
 */
using System;
using SynoRel;

namespace FennoBex.UI
{
	
	public class ToggleElement : SelectableElement
	{
		public Action<bool> onToggle;
		
		private bool _currentValue;
		
		public ToggleElement()
		{
			setCallback("toggle", (sender, objs) =>
			{
				var value = (bool) objs[0];
			
				// Repeats are dropped, so a reported value equal to what currentValue last stored
				// fires nothing.
				if (value == _currentValue)
					return;
			
				_currentValue = value;
				_onToggle(_currentValue);
				onToggle.dispatch(_currentValue);
			});
		}

		public bool currentValue
		{
			get { return _currentValue; }
			set
			{
				// This updates the field and the view value without firing onToggle.
				_currentValue = value;
				this["value"] = value;
			}
		}

		protected virtual void _onToggle(bool value)
		{
		}
	}

}
