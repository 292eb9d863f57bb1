using System.Collections.Generic;
using System.Linq;
using System.Text;
using FennoBex;
using SynoRel.observable;
using UnityEngine;

namespace Player {
  /// <summary>
  /// What the phone's screen shows, as text: read from the objects' positions and the panels'
  /// scopes, as the renderer and the UI would.
  /// </summary>
  public static class Display {
    public const char empty = '.', ghost = '+';
    static int soundsShown;

    /// <summary>The 24 x 10 board, [row, column], row 0 at the bottom.</summary>
    public static char[,] Playfield () {
      var field = new char[Board.boardHeight, Board.boardWidth];
      for (int y = 0; y < Board.boardHeight; y++)
        for (int x = 0; x < Board.boardWidth; x++)
          field[y, x] = empty;
      foreach (var block in Object.FindObjectsOfType<Block> ()) {
        var p = block.transform.position;
        int x = Mathf.RoundToInt (p.x), y = Mathf.RoundToInt (p.y);
        if (x < 0 || x >= Board.boardWidth || y < 0 || y >= Board.boardHeight)
          continue;
        if (!IsGhost (block))
          field[y, x] = block.type.ToString ()[0];
        else if (field[y, x] == empty)
          field[y, x] = ghost;
      }
      return field;
    }

    static bool IsGhost (Block block) {
      var parent = block.tetParent == null ? null : block.tetParent.transform.parent;
      return parent != null && parent.name == "GhostFactoryPool";
    }

    /// <summary>The preview queue, next piece first.</summary>
    public static List<TetType> Next () {
      var box = GameObject.FindGameObjectWithTag ("PreviewBox");
      var pieces = new List<Tetromino> ();
      if (box != null)
        foreach (Transform child in box.transform)
          if (child.GetComponent<Tetromino> () != null)
            pieces.Add (child.GetComponent<Tetromino> ());
      return pieces.OrderByDescending (t => t.transform.position.y).Select (t => t.tetType).ToList ();
    }

    /// <summary>The piece centred on the hold box, or NONE.</summary>
    public static TetType Held () {
      var box = GameObject.FindGameObjectWithTag ("HoldBox");
      if (box != null)
        foreach (var tet in Object.FindObjectsOfType<Tetromino> ())
          if ((tet.transform.position + tet.centre.localPosition - box.transform.position).magnitude < 0.01f)
            return tet.tetType;
      return TetType.NONE;
    }

    /// <summary>The views on screen (their scope's "enable" is true), by panel name.</summary>
    public static Dictionary<string, LandeRia> Panels () {
      var shown = new Dictionary<string, LandeRia> ();
      foreach (var panel in Object.FindObjectsOfType<LandeRia> ())
        if (Shown (panel, "enable"))
          shown[panel.panelName] = panel;
      return shown;
    }

    static bool Shown (IScope scope, string enableKey) {
      return scope.contains (enableKey) && scope.getProperty (enableKey) is bool b && b;
    }

    /// <summary>
    /// A panel's texts (key = value) and buttons (names of its leftClickCallbacks), leaving out the
    /// parts whose own "enable" is false.
    /// </summary>
    public static string Describe (LandeRia panel) {
      var texts = new List<string> ();
      var buttons = new List<string> ();
      foreach (var key in panel.getKeys ().OrderBy (k => k)) {
        int dot = key.LastIndexOf ('.');
        string part = dot < 0 ? "" : key.Substring (0, dot), leaf = key.Substring (dot + 1);
        if (part != "" && panel.contains (part + ".enable") && !Shown (panel, part + ".enable"))
          continue;
        object value = panel.getProperty (key);
        if (leaf == "min" || leaf == "max")
          continue;
        if (leaf == "value" && panel.contains (part + ".max"))
          texts.Add (part + "=" + value + "/" + panel.getProperty (part + ".max"));
        else if (leaf == "leftClickCallback" && OnScreen (panel, part))
          buttons.Add (part);
        else if (value is string || value is int || value is float)
          texts.Add (key + "=" + value);
        else if (value is Sprite sprite && sprite != null)
          texts.Add (key + "=" + sprite.name);
        else if (value is Seq<Map<string, object>> rows)
          for (int i = 0; i < rows.count; i++) {
            texts.Add (key + "." + i + "=" + string.Join (" ", rows[i].Where (c => !c.Key.Contains (".")
              && (c.Value is string || c.Value is int || c.Value is float)).OrderBy (c => c.Key).Select (c => c.Value)));
            if (rows[i].containsKey ("leftClickCallback"))
              buttons.Add (key + "." + i);
          }
      }
      if (buttons.Count > 0)
        texts.Add ("buttons: " + string.Join (" ", buttons));
      return "[" + panel.panelName + "] " + string.Join ("; ", texts);
    }

    /// <summary>
    /// False where the panel's view holds an object for the part (its scope's key, e.g.
    /// "storeButtons.selectButton") and that object is not active, as a stateful binder leaves it.
    /// </summary>
    public static bool OnScreen (LandeRia panel, string part) {
      var view = View (panel.transform, part);
      return view == null || view.activeInHierarchy;
    }

    /// <summary>The object below parent whose scopes' names, joined by dots, make the key, or null.</summary>
    static GameObject View (Transform parent, string key) {
      foreach (Transform child in parent) {
        GameObject found = null;
        if (child.GetComponent<MonoScope> () == null)
          found = View (child, key);
        else if (key == child.name)
          return child.gameObject;
        else if (key.StartsWith (child.name + "."))
          found = View (child, key.Substring (child.name.Length + 1));
        if (found != null)
          return found;
      }
      return null;
    }

    /// <summary>The leftClickCallback of row index of the list under key ("key.index"), or null.</summary>
    public static object Row (LandeRia panel, string button) {
      int dot = button.LastIndexOf ('.'), index;
      object callback = null;
      if (dot > 0 && int.TryParse (button.Substring (dot + 1), out index)
          && panel.getProperty (button.Substring (0, dot)) is Seq<Map<string, object>> rows && index < rows.count)
        rows[index].tryGetValue ("leftClickCallback", out callback);
      return callback;
    }

    /// <summary>The whole screen: next and held pieces, the board, sounds since the last call, panels.</summary>
    public static string Render () {
      var text = new StringBuilder ();
      if (GameObject.FindGameObjectWithTag ("PreviewBox") != null) {
        text.AppendLine ("next: " + string.Join (" ", Next ()) + "   hold: " + (Held () == TetType.NONE ? "-" : Held ().ToString ()));
        var field = Playfield ();
        for (int y = Board.boardHeight - 1; y >= 0; y--) {
          text.Append (y < 10 ? " " : "").Append (y).Append (" |");
          for (int x = 0; x < Board.boardWidth; x++)
            text.Append (field[y, x]);
          text.AppendLine ("|");
        }
        text.AppendLine ("    +----------+");
      }
      var played = FMODUnity.RuntimeManager.played;
      soundsShown = System.Math.Min (soundsShown, played.Count);
      if (played.Count > soundsShown)
        text.AppendLine ("sounds: " + string.Join (" ", played.Skip (soundsShown)));
      soundsShown = played.Count;
      foreach (var panel in Panels ().Values.OrderBy (p => p.panelName))
        text.AppendLine (Describe (panel));
      return text.ToString ();
    }
  }
}
