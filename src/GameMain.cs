/*
 * Scene entry singleton that creates the GameElements object holding the GameManager.
 */
using UnityEngine;

public class GameMain : MonoBehaviour {
  public static GameMain instance;
  public GameManager manager;
  private void Awake () {
    instance = this;
    var go = new GameObject ("GameElements");
    manager = go.AddComponent<GameManager> ();
  }
}
