/*
 * Turns the first touch into game gestures, measuring drag from a start point in viewport
 * fractions. Sideways travel past a threshold steps the piece and resets the start x, and a held
 * downward drag soft drops on a timer. On release, a quick upward flick holds the piece, a quick
 * downward flick hard drops it, and a press with no movement rotates it. The moved and dropped
 * flags stop a release from also counting as a tap.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (InputSwitchBoard))]
public class InputManager : MonoBehaviour {
  static float tapThreshold = 0.2f;
  static float flickThreshold = 0.3f;
  static float dropThresholdInViewport = 0.07f;
  static float drop20GThresholdInViewport = 0.07f;
  static float stepThresholdInViewport = 0.08f;
  static float holdTetThresholdInViewport = 0.08f;

  InputSwitchBoard switchBoard;

  float timeHeld = 0;
  /// <summary>
  /// Soft drop interval in seconds, from a gravity in cells per frame at 60 frames per second;
  /// after a sideways move the slower 1/6 second interval applies.
  /// </summary>
  static float dropTickInSeconds = (1f / GameStandard.softDropGravity) / 60;
  static float dropTickInSecondsMoved = (1f / 6);

  bool moved = false; // once moved ignore tap functions
  bool dropped = false;

  Vector3 ptrStart = Vector3.zero;
  Vector3 drag = Vector3.zero;

  float dropTick = dropTickInSeconds;

  /// <summary>
  /// Unit vectors pointing down right and down left. A drag with a positive dot product with both
  /// satisfies y &lt; -1.2·|x|. For example, (0.1, -0.2) qualifies, and sideways steps are then
  /// suppressed.
  /// </summary>
  static Vector3 se = (Vector3.right * 1.2f + Vector3.down).normalized;
  static Vector3 sw = (Vector3.left * 1.2f + Vector3.down).normalized;

  public static void ModifySensitivity (float sliderValue) {
    // Slider 1 keeps the default 0.08, slider 0 doubles it to 0.16, and slider 2 gives 0, so any
    // sideways drag steps.
    stepThresholdInViewport = 0.08f * (2 - sliderValue);
  }

  void Awake () {
    if ((switchBoard = GetComponent<InputSwitchBoard> ()) == null) {
      Debug.LogWarning ("InputSwitchBoard not present, adding one.");
      gameObject.AddComponent<InputSwitchBoard> ();
      switchBoard = GetComponent<InputSwitchBoard> ();
    }
    ModifySensitivity (PlayerPrefsManager.GetSensitivity ());
  }

  void Update () {
    TouchUpdate ();
  }

  void ResetPtrData () {
    ptrStart = Input.mousePosition;
    drag = Vector3.zero;
    dropTick = dropTickInSeconds;
    moved = false;
    dropped = false;
    timeHeld = 0;
  }

  /// <summary>
  /// Same gesture handling as TouchUpdate, driven by the left mouse button.
  /// </summary>
  void MouseUpdate () {
    if (Input.GetMouseButtonDown (0)) {
      ResetPtrData ();
    }

    if (GameMain.instance.manager.inputEnabled) {
      if (Input.GetMouseButton (0)) {
        timeHeld += Time.deltaTime;
        drag = Camera.main.ScreenToViewportPoint (Input.mousePosition - ptrStart);

        if (!((Vector3.Dot (drag, sw) > 0) && (Vector3.Dot (drag, se) > 0))) {
          if (drag.x > stepThresholdInViewport) {
            // move right
            MoveAndResetPosX (Tetromino.Direction.RIGHT, Input.mousePosition.x);
          } else if (drag.x < -stepThresholdInViewport) {
            // move left
            MoveAndResetPosX (Tetromino.Direction.LEFT, Input.mousePosition.x);
          }
        }

        // if we are dragging downwards, start dropping slowly
        if (drag.y < -dropThresholdInViewport) {
          dropTick += Time.deltaTime;
          if (!moved) {
            if (dropTick >= dropTickInSeconds) {
              switchBoard.DownPull ();
              dropped = true;
              dropTick = 0f;
            }
          } else {
            if (dropTick >= dropTickInSecondsMoved) {
              switchBoard.DownPull ();
              dropped = true;
              dropTick = 0f;
            }
          }
        }
      } else if (Input.GetMouseButtonUp (0)) {
        if (drag.y > holdTetThresholdInViewport && timeHeld < flickThreshold && !moved) {
          switchBoard.UpSwipe ();
        } else if (drag.y < -drop20GThresholdInViewport && timeHeld < flickThreshold) {
          if (!moved) {
            // fast swipe - sonic drop - 20G drop
            switchBoard.DownSwipe ();
          }
        } else if (!moved && !dropped) {
          // tap - rotate right
          switchBoard.Tap ();
        }
      }
    }
  }

  void TouchUpdate () {
    if (Input.touchCount > 0) {
      var touch = Input.GetTouch (0);
      if (touch.phase == TouchPhase.Began) {
        ptrStart = touch.position;
        drag = Vector3.zero;
        // Starting the tick at a full interval lets the first soft drop fire as soon as the drag
        // passes the threshold.
        dropTick = dropTickInSeconds;
        moved = false;
        dropped = false;
        timeHeld = 0;
      }

      if (GameMain.instance.manager.inputEnabled) {
        if (Input.touchCount > 0) {

          if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
            timeHeld += Time.deltaTime;
            // ScreenToViewportPoint scales x and y linearly, so converting the pixel delta gives
            // the drag as fractions of the screen.
            drag = Camera.main.ScreenToViewportPoint ((Vector3) touch.position - ptrStart);

            if (!((Vector3.Dot (drag, sw) > 0) && (Vector3.Dot (drag, se) > 0))) {
              if (drag.x > stepThresholdInViewport) {
                // move right
                MoveAndResetPosX (Tetromino.Direction.RIGHT, touch.position.x);
              } else if (drag.x < -stepThresholdInViewport) {
                // move left
                MoveAndResetPosX (Tetromino.Direction.LEFT, touch.position.x);
              }
            }

            // if we are dragging downwards, start dropping slowly
            if (drag.y < -dropThresholdInViewport) {
              dropTick += Time.deltaTime;
              if (!moved) {
                if (dropTick >= dropTickInSeconds) {
                  switchBoard.DownPull ();
                  dropped = true;
                  dropTick = 0f;
                }
              } else {
                if (dropTick >= dropTickInSecondsMoved) {
                  switchBoard.DownPull ();
                  dropped = true;
                  dropTick = 0f;
                }
              }
            }
          } else if (touch.phase == TouchPhase.Ended) {
            // flickThreshold limits both swipes to releases within 0.3 seconds held; a down swipe
            // after sideways steps does nothing.
            if (drag.y > holdTetThresholdInViewport && timeHeld < flickThreshold && !moved) {
              switchBoard.UpSwipe ();
            } else if (drag.y < -drop20GThresholdInViewport && timeHeld < flickThreshold) {
              if (!moved) {
                // fast swipe - sonic drop - 20G drop
                switchBoard.DownSwipe ();
              }
            } else if (!moved && !dropped) {
              // tap - rotate right
              switchBoard.Tap ();
            }
          }
        }

      }
    }
  }

  /// <summary>
  /// Only the x of the start point moves. The next step needs another full threshold of sideways
  /// travel, while downward drag is still measured from the press.
  /// </summary>
  void MoveAndResetPosX (Tetromino.Direction dir, float x) {
    switchBoard.Step (dir);
    ptrStart = new Vector3 (x, ptrStart.y, ptrStart.z);
    moved = true;
  }

  void ResetPosY () {
    ptrStart = new Vector3 (Input.mousePosition.x, ptrStart.y, ptrStart.z);

  }

}
