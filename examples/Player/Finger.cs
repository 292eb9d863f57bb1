using FennoBex;
using UnityEngine;

namespace Player {
  /// <summary>
  /// A finger on the phone's screen: each gesture is a touch over frames, read by the game's
  /// InputManager.
  /// </summary>
  public static class Finger {
    static Vector2 At (float x, float y) {
      return new Vector2 (x * Screen.width, y * Screen.height);
    }

    static void Touch (TouchPhase phase, Vector2 position) {
      StandInHost.SetTouch (phase, position);
      StandInHost.Frame ();
    }

    static void Lift (Vector2 position) {
      Touch (TouchPhase.Ended, position);
      StandInHost.ClearTouches ();
    }

    public static void Tap () {
      var p = At (0.5f, 0.5f);
      Touch (TouchPhase.Began, p);
      Lift (p);
    }

    /// <summary>
    /// Sideways drags, a step of 10% of the screen width per frame: one move each at the default
    /// sensitivity, fewer at a lower one. The finger lifts and starts again before it would leave
    /// the screen.
    /// </summary>
    public static void Move (int steps) {
      int dir = steps < 0 ? -1 : 1;
      for (int left = System.Math.Abs (steps); left > 0; left -= 8) {
        float x = dir < 0 ? 0.9f : 0.1f;
        Touch (TouchPhase.Began, At (x, 0.5f));
        for (int i = 0; i < System.Math.Min (8, left); i++) {
          x += dir * 0.1f;
          Touch (TouchPhase.Moved, At (x, 0.5f));
        }
        Lift (At (x, 0.5f));
      }
    }

    /// <summary>
    /// Drags down and holds for as many soft-drop ticks as rows, then returns the finger to where it
    /// started before lifting, so the lift is no flick.
    /// </summary>
    public static void Down (int rows) {
      float tickSeconds = (1f / GameStandard.softDropGravity) / 60, tick = tickSeconds;
      var start = At (0.5f, 0.6f);
      var low = At (0.5f, 0.45f);
      Touch (TouchPhase.Began, start);
      var phase = TouchPhase.Moved;
      for (int pulled = 0; pulled < rows;) {
        tick += 1f / 60;
        if (tick >= tickSeconds) {
          pulled++;
          tick = 0;
        }
        Touch (phase, low);
        phase = TouchPhase.Stationary;
      }
      Touch (TouchPhase.Moved, start);
      Lift (start);
    }

    /// <summary>A quick flick down: the hard drop.</summary>
    public static void Drop () {
      Flick (-0.15f);
    }

    /// <summary>A quick flick up: the hold.</summary>
    public static void Hold () {
      Flick (0.15f);
    }

    static void Flick (float dy) {
      Touch (TouchPhase.Began, At (0.5f, 0.5f));
      Touch (TouchPhase.Moved, At (0.5f, 0.5f + dy));
      Lift (At (0.5f, 0.5f + dy));
    }

    /// <summary>
    /// What the button's binder does on a click: calls the scope's leftClickCallback of the button
    /// (or of a list's row, named "list.index"), if the panel and the button are on screen (its
    /// view's object, if any, active) and the button is interactable.
    /// </summary>
    public static bool Click (string panelName, string button) {
      LandeRia panel;
      if (!Display.Panels ().TryGetValue (panelName, out panel))
        return false;
      var callback = panel.getCallback (button + ".leftClickCallback") ?? Display.Row (panel, button) as OnElementCallback;
      if (callback == null || Hidden (panel, button + ".enable") || Hidden (panel, button + ".interactable")
          || !Display.OnScreen (panel, button))
        return false;
      Handle (callback, panel);
      return true;
    }

    /// <summary>
    /// What the slider's binder does when the finger moves it: calls the scope's sliderCallback of
    /// the slider with the value kept within its min and max, if the panel and the slider are on
    /// screen. The slider shows where the finger left it.
    /// </summary>
    public static bool Slide (string panelName, string slider, float value) {
      LandeRia panel;
      if (!Display.Panels ().TryGetValue (panelName, out panel))
        return false;
      var callback = panel.getCallback (slider + ".sliderCallback");
      if (callback == null || Hidden (panel, slider + ".enable") || !Display.OnScreen (panel, slider))
        return false;
      value = Mathf.Clamp (value, (float) panel.getProperty (slider + ".min"), (float) panel.getProperty (slider + ".max"));
      panel.setProperty (slider + ".value", value);
      Handle (callback, panel, value);
      return true;
    }

    static void Handle (OnElementCallback callback, object sender, params object[] args) {
      // As the UI's event system does, an exception in the handler is logged and play goes on.
      try {
        callback (sender, args);
      } catch (System.Exception e) {
        Debug.LogException (e);
      }
      StandInHost.Frame ();
    }

    static bool Hidden (IScope scope, string key) {
      return scope.contains (key) && false.Equals (scope.getProperty (key));
    }
  }
}
