/*
 * Sets up the game's data locations, builds the scenes, loads "Intermission" and prints the first
 * screen, then reads commands from standard input one line at a time. Each line is echoed, run by
 * Run, and followed by a reprint of the screen from Display.Render. Only gesture commands are
 * followed by a rest of restSeconds of game time. The loop ends at the end of input or after
 * "quit", which still gets its screen printed before Main returns.
 */
using System;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player {
  /// <summary>
  /// The host's part: loads the first scene, runs frames at 60 per second of game time, turns each
  /// typed command into a touch, a key, a click or an application message, and prints the screen.
  /// </summary>
  static class Program {
    /// <summary>The finger rests this long after each gesture, as a player's does.</summary>
    const float restSeconds = 0.2f;
    /// <summary>
    /// Only these commands are followed by the rest; wait, click, slide and the application
    /// messages go straight to the reprint.
    /// </summary>
    static readonly string[] gestures = { "tap", "left", "right", "down", "drop", "hold" };

    static void Main () {
      // Each variable is set only when absent, so a value the caller already set wins; the
      // defaults sit next to the executable.
      if (Environment.GetEnvironmentVariable ("GAME_SERVER_DATA") == null)
        Environment.SetEnvironmentVariable ("GAME_SERVER_DATA", Path.Combine (AppContext.BaseDirectory, "server.json"));
      if (Environment.GetEnvironmentVariable ("GAME_DATA_DIR") == null)
        Environment.SetEnvironmentVariable ("GAME_DATA_DIR", Path.Combine (AppContext.BaseDirectory, "player-data"));

      Scenes.Register ();
      SceneManager.LoadSceneAsync ("Intermission", LoadSceneMode.Single);
      // The scene load is asynchronous, so half a second of frames is run before the first screen
      // is printed.
      StandInHost.RunSeconds (0.5f);
      Console.Write (Display.Render ());
      string line;
      while ((line = Console.ReadLine ()) != null) {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
        // so "left   3" becomes ["left", "3"].
        string[] words = line.Split ((char[]) null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with "#" are neither echoed nor followed by a reprint.
        if (words.Length == 0 || words[0].StartsWith ("#"))
          continue;
        Console.WriteLine ("> " + line.Trim ());
        // The quit result is kept so the final screen is still printed before returning.
        bool quit = Run (words);
        if (gestures.Contains (words[0]))
          StandInHost.RunSeconds (restSeconds);
        Console.Write (Display.Render ());
        if (quit)
          return;
      }
    }

    static int Count (string[] words, int otherwise) {
      int n;
      // Falls back when the argument is missing or not an integer: "left" and "left x" both give
      // otherwise, while "left 3" gives 3.
      return words.Length > 1 && int.TryParse (words[1], out n) ? n : otherwise;
    }

    /// <summary>The number at words[index], written with a dot whatever the culture.</summary>
    static bool Number (string[] words, int index, out float value) {
      value = 0;
      // InvariantCulture makes "0.5" mean one half even where a comma is the decimal separator;
      // NumberStyles.Float also allows a sign and an exponent.
      return words.Length > index && float.TryParse (words[index], System.Globalization.NumberStyles.Float,
        System.Globalization.CultureInfo.InvariantCulture, out value);
    }

    /// <summary>Runs one command; true when the application quits.</summary>
    static bool Run (string[] words) {
      switch (words[0]) {
        case "tap": Finger.Tap (); break;
        // The count is negated for the leftward direction, so "left 3" calls Move(-3).
        case "left": Finger.Move (-Count (words, 1)); break;
        case "right": Finger.Move (Count (words, 1)); break;
        case "down": Finger.Down (Count (words, 1)); break;
        case "drop": Finger.Drop (); break;
        case "hold": Finger.Hold (); break;
        case "wait":
          float seconds;
          if (Number (words, 1, out seconds))
            StandInHost.RunSeconds (seconds);
          else
            Console.WriteLine ("usage: wait <seconds>");
          break;
        case "click":
          if (words.Length < 3)
            Console.WriteLine ("usage: click <Panel> <button>");
          else if (!Finger.Click (words[1], words[2]))
            Console.WriteLine ("no button " + words[2] + " to click on a shown " + words[1]);
          break;
        case "slide":
          float value;
          // The value is the fourth word, so a missing slider name or value both print the usage
          // line.
          if (!Number (words, 3, out value))
            Console.WriteLine ("usage: slide <Panel> <slider> <value>");
          else if (!Finger.Slide (words[1], words[2], value))
            Console.WriteLine ("no slider " + words[2] + " to slide on a shown " + words[1]);
          break;
        // A frame is run after the key press so the game reads Escape in that frame.
        case "back": StandInHost.PressKey (KeyCode.Escape); StandInHost.Frame (); break;
        case "pause": StandInHost.SendApplicationPause (true); break;
        case "resume": StandInHost.SendApplicationPause (false); break;
        // Only this command ends the loop in Main.
        case "quit": StandInHost.SendApplicationQuit (); return true;
        default:
          Console.WriteLine ("commands: tap, left [n], right [n], down [rows], drop, hold, wait <seconds>, " +
            "click <Panel> <button>, slide <Panel> <slider> <value>, back, pause, resume, quit");
          break;
      }
      return false;
    }
  }
}
