using UnityEngine;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;

/// <summary>
/// Generic popup that has a message and a back button. the back button is the focus of this panel and what dictates when the panel goes away
/// </summary>
public class GenericPopup : UIPanelElement {
	private static GenericPopup _instance;
	
	private const string message = "messageText";
	private const string buttonText = "buttonText";
	
	private Procedure oneTimeCb;
	
	private ButtonElement backButton = new ButtonElement();
	
	private GenericPopup() {
		Observable.attachSubMap(this, backButton, "backButton");
		// The panel hides first, so the callback can show this popup again without it being hidden
		// afterwards.
		backButton.setLeftClick(new Procedure( () => {
			hidePanel();
			
			if(oneTimeCb != null) {
				// Cleared before running so it fires only once; a new one the callback sets stays.
				Procedure cb = oneTimeCb;
				oneTimeCb = null;
				cb();
			}
		}));
	}
	
	public static GenericPopup instance {
		get { return _instance ?? (_instance = new GenericPopup());}
	}
	
	/// <summary>
	/// Sets the message text and the back button's text
	/// </summary>
	public void SetMessage(string msg, string button) {
		this[message] = msg;
		backButton[buttonText] = button;
	}
	
	/// <summary>
	/// will get called once for the next time the panel is closed using the back button
	/// </summary>
	public void SetButton(Procedure cb) {
		// Replaces any earlier callback that has not yet fired.
		oneTimeCb = cb;
	}
	
	/// <summary>
	/// replaces the back button's onClick behaviour with the given cb,
	/// so the back button will only activate the specific cb
	/// </summary>
	public void SetButtonOverrideDefault(Procedure cb) {
		// This replaces the handler set in the constructor, so the panel no longer hides itself
		// and the one-time callback never runs, even in later uses of the singleton.
		backButton.setLeftClick(cb);
	}
	
	
}
