/*
 * Singleton yes/no dialog: the caller sets the texts and callbacks, and pressing either button
 * runs that button's callback, clears both callbacks, then hides the panel, so callbacks last for
 * one answer only.
 */
using System;
using UnityEngine;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;

public class GenericConfirmPopup : UIPanelElement {
	private static GenericConfirmPopup _instance;
	
	private Action yesClick, noClick;
	
	private const string bodyText = "bodyText"
		,yesText = "yesText"
		,noText = "noText";
	
	private ButtonElement yesButton = new ButtonElement()
		,noButton = new ButtonElement();
	
	private GenericConfirmPopup() {
		Observable.attachSubMap(this, yesButton, "yesButton");
		Observable.attachSubMap(this, noButton, "noButton");
		
		yesButton.setLeftClick(new Procedure(
				()=> {
					if(yesClick != null) yesClick();
					// This runs after the callback, so any callbacks set from inside it are wiped
					// too.
					ClearCallBacks();
					hidePanel();
				}
			)
		);
		
		noButton.setLeftClick(new Procedure(
				()=> {
					if(noClick != null) noClick();
					ClearCallBacks();
					hidePanel();
				}
			)
		);
	}
	
	public static GenericConfirmPopup instance {
		get { return _instance ?? (_instance = new GenericConfirmPopup());}
	}
	
	public void SetYesClick(Procedure cb) {
		// Wrapping cb keeps yesClick non-null even for a null cb; the inner check skips the call.
		yesClick = delegate() {
			if(cb != null)cb();
		};
	}
	public void SetNoClick(Procedure cb) {
		noClick = delegate() {
			if(cb != null)cb();
		};
	}
	
	private void ClearCallBacks() {
		yesClick = null;
		noClick = null;
	}
	
	public void SetText(string body, string yes, string no) {
		this[bodyText] = body;
		yesButton[yesText] = yes;
		noButton[noText] = no;
	}
}
