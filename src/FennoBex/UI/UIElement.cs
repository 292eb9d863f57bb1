/*
 * Base for UI elements that talk to their views only through string-keyed map entries: setters
 * write values or callbacks under fixed keys, and the view side reads them. Click handlers are
 * kept in public fields and wrapped in closures that read those fields when invoked.
 */
using System;
using SynoRel.concurrent;
using SynoRel.observable;

namespace FennoBex.UI
{
	/// <summary>
	///	Abstraction of UI component.  Maps uiobject events to closures 
	///	Does NOT know of uiobject but the uiobject does know about the UIElement, ie UIPanelElement holds UIElements
	/// </summary>
	public class UIElement : MutableMap<string, object>
	{
		public string elementId;

		public Procedure leftClickAction;

		public Procedure rightClickAction;

		public Procedure doubleClickAction;

		public UIElement()
		{
			// This seeds "enable" so the enabled getter's unboxing cast has a value to read.
			// Subclasses that override enabled also receive this call.
			enabled = true;
		}

		protected override int initSize
		{
			get { return 1; }
		}

		public virtual void setProperty(string propertyName, object value)
		{
			this[propertyName] = value;
		}

		public virtual bool enabled
		{ 
			set { this["enable"] = value; }
			get { return (bool) this["enable"]; }
		}

		public void playTweenGroup(int group = 0)
		{
			this["playTween"] = group;
		}

		public void setTweenEndCallback(Action cb)
		{
			// Wraps the callback so that the tween group number passed to the Action<int> overload
			// is ignored.
			setTweenEndCallback(a => cb());
		}
		
		public void setTweenEndCallback(Action<int> cb)
		{
			this["tweenEndCallback"] = cb;
		}

		public void setPositionXY(float x, float y)
		{
			this["posX"] = x;
			this["posY"] = y;
		}

		public void setPositionX(float x)
		{
			this["posX"] = x;
		}

		public void setPositionY(float y)
		{
			this["posY"] = y;
		}

		/// <summary>
		/// There must exist only one left click on an object
		/// </summary>
		public virtual void setLeftClick(Procedure cb)
		{
			leftClickAction = cb;
			// The closure reads leftClickAction on each click, so assigning the field later
			// changes the handler without registering again.
			setLeftClick((s, o) => leftClickAction());
		}

		protected virtual void setLeftClick(OnElementCallback cb)
		{
			this["leftClickCallback"] = cb;
		}

		public virtual void setRightClick(Procedure cb)
		{
			rightClickAction = cb;
			setRightClick((s, o) => rightClickAction());
		}

		protected virtual void setRightClick(OnElementCallback cb)
		{
			this["rightClickCallback"] = cb;
		}

		public virtual void setDoubleClick(Procedure cb)
		{
			doubleClickAction = cb;
			setDoubleClick((s, o) => doubleClickAction());
		}

		protected virtual void setDoubleClick(OnElementCallback cb)
		{
			this["doubleClickCallback"] = cb;
		}

		public virtual void setHover(Procedure<bool> cb)
		{
			// The view's first argument is cast to bool and used as the hover flag.
			setHover((s, o) => cb((bool) o[0]));
		}

		protected virtual void setHover(OnElementCallback cb)
		{
			this["hoverCallback"] = cb;
		}

		protected void setCallback(string key, OnElementCallback cb)
		{
			this[key] = cb;
		}
	}
}
