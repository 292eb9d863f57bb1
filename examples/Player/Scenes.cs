using UnityEngine;

namespace Player {
  /// <summary>
  /// The host's scene files: the code that creates each scene's root objects, in their order.
  /// </summary>
  public static class Scenes {
    /// <summary>Where the preview and hold boxes sit, right and left of the 10 x 24 board.</summary>
    public static readonly Vector3 previewBox = new Vector3 (14, 16, 0), holdBox = new Vector3 (-5, 16, 0);

    public static void Register () {
      StandInHost.RegisterScene ("Intermission", () => new GameObject ("Intermission").AddComponent<IntermissionMain> ());
      StandInHost.RegisterScene ("Game", BuildGame);
    }

    static void BuildGame () {
      var camera = new GameObject ("Main Camera");
      camera.tag = "MainCamera";
      camera.transform.position = new Vector3 (4.5f, 11.5f, -10);
      camera.AddComponent<Camera> ();
      new GameObject ("GameStandard").AddComponent<GameStandard> ();
      Box ("PreviewBox", previewBox);
      Box ("HoldBox", holdBox);
      new GameObject ("Timer").AddComponent<Timer> ();
      new GameObject ("GameMain").AddComponent<GameMain> ();
    }

    static void Box (string tag, Vector3 position) {
      var box = new GameObject (tag);
      box.tag = tag;
      box.transform.position = position;
    }
  }
}
