/*
 * A panel model that shows and hides through an "enable" map key and keeps one stack of open
 * panels shared by every instance. showPanel pushes the panel and records which panels to reopen.
 * hidePanel removes the panel from wherever it sits in the stack and reopens those panels.
 */
using System;
using System.Collections.Generic;
using SynoRel.concurrent;
using SynoRel.observable;
using BelteRel.Collections;

public class UIPanelElement : MutableMap<string, object>
{
	public Action<bool> onEnable;

	public UIPanelElement()
	{
		restorePanels = new List<UIPanelElement>();
		enabled = false;
	}

	private bool enabled
	{
		set
		{
			this["enable"] = value;
			onEnable?.Invoke(value);
		}
		get { return (bool) this["enable"]; }
	}

	protected void setCallback(string key, OnElementCallback cb)
	{
		this[key] = cb;
	}

	public List<UIPanelElement> restorePanels { get; private set; }

	public virtual void showPanel(params UIPanelElement[] panelsToRestore)
	{
		restorePanels.Clear();
		restorePanels.AddRange(panelsToRestore);

		panelStack.push(this);
		enabled = true;
	}

	public virtual void hidePanel()
	{
		panelStack.pluck(this);
		enabled = false;

		for (var i = 0; i < restorePanels.Count; i++)
		{
			// These calls pass no arguments, so each reopened panel's own restore list is cleared.
			restorePanels[i].showPanel();
		}
		restorePanels.Clear();
	}

	Procedure phyBackAction;
	public virtual void setPhysicalBackCallback(Procedure cb)
	{
		phyBackAction = cb;
		setCallback("androidPhyBkCB", (s, o) =>
		{
			// Only the panel on top of the shared stack runs the physical back callback.
			if (panelStack.peek() == this)
				phyBackAction();
		});
	}

	private static PluckableStack<UIPanelElement> panelStack = new PluckableStack<UIPanelElement>();
}
