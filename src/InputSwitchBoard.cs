/*
 * Maps each gesture to one GameManager action: step moves, down swipe hard drops, up swipe holds,
 * tap rotates and down pull soft drops.
 */
using UnityEngine;

public class InputSwitchBoard : MonoBehaviour {

  public void Step (Tetromino.Direction dir) {
    GameMain.instance.manager.Move (dir);
  }

  public void DownSwipe () {
    GameMain.instance.manager.Drop20G ();
  }

  public void UpSwipe () {
    GameMain.instance.manager.Store ();
  }

  public void Tap () {
    GameMain.instance.manager.Rotate ();
  }

  public void DownPull () {
    GameMain.instance.manager.Drop ();
  }
}
