/*
 * Runs each turn as a chain of coroutines on the shared state field. It waits in PREGAME until
 * another caller changes the state, then repeatedly spawns, drops, locks down and clears. Other
 * code steers it by writing state or paused; for example, GameManager.Drop20G sets SPAWNING to end
 * the placement loop early. Each pause check holds the current phase until paused is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameFSM : MonoBehaviour {
  public GameState state;
  public bool paused;
  GameManager manager;

  public void StartFSM () {
    manager = GameMain.instance.manager;
    state = GameState.PREGAME;
    StartCoroutine (PreGame ());
  }

  IEnumerator PreGame () {
    while (state == GameState.PREGAME) {
      yield return null;
    }
    // Each pass is one turn. The loop ends when the state is LOST after a turn, which plays the
    // result music, deletes the save and shows the reward panel.
    while (true) {
      yield return StartCoroutine (Spawning ());
      Debug.Log ("Inside pregame");
      if (state == GameState.LOST) {
        Debug.Log ("Lose handling");
        AudioController.instance.PlayResultBGM ();
        StateSaver.DeleteSave ();

        AdRewardPopup.instance.showPanel ();

        yield break;
      }
    }
  }

  IEnumerator Spawning () {
    state = GameState.SPAWNING;
    Debug.Log ("Spawning");
    manager.Spawn ();
    manager.ResetTurn ();
    Debug.Log ("Waiting");
    // The delay is given in frames and converted assuming 60 per second. If the state became LOST
    // meanwhile, input is disabled and placement is skipped.
    yield return new WaitForSeconds (GameStandard.entryDelayFrames / 60f);
    Debug.Log ("Finished waiting");
    if (state == GameState.LOST) {
      manager.inputEnabled = false;
      Debug.Log ("breaking");
      yield break;
    }
    yield return StartCoroutine (PlacementLoop ());
  }

  IEnumerator PlacementLoop () {
    state = GameState.DROPPING;
    if (paused) {
      yield return StartCoroutine (Pause ());
    }
    manager.inputEnabled = true;
    while (state == GameState.DROPPING || state == GameState.PRELOCKDOWN) {
      switch (state) {
        case GameState.DROPPING:
          yield return StartCoroutine (Dropping ());
          break;
        case GameState.PRELOCKDOWN:
          yield return StartCoroutine (PreLockdown ());
          break;
      }
    }
    yield return StartCoroutine (Clearing ());

  }

  IEnumerator Dropping () {
    float timeElapsed = 0f;
    while (state == GameState.DROPPING) {
      if (paused) {
        yield return StartCoroutine (Pause ());
      }
      timeElapsed += Time.deltaTime;
      // Dividing framesPerDrop by 60 turns gravity into seconds. After each timed drop, a lockable
      // position switches to lock down.
      if (timeElapsed > manager.framesPerDrop / 60f) {
        timeElapsed = 0f;
        manager.Drop ();
        if (manager.IsTetLockable ()) {
          state = GameState.PRELOCKDOWN;
        }
      }
      yield return null;

    }
  }

  IEnumerator PreLockdown () {
    float timeElapsed = 0f;
    while (state == GameState.PRELOCKDOWN) {
      if (paused) {
        yield return StartCoroutine (Pause ());
      }
      timeElapsed += Time.deltaTime;
      // Once the lock timer passes, a successful drop resumes normal falling; otherwise the piece
      // locks and clearing follows.
      if (timeElapsed > GameStandard.lockTimer) {
        if (manager.Drop ()) {
          state = GameState.DROPPING;
        } else {
          manager.inputEnabled = false;
          Debug.Log ("Locked in place");
          state = GameState.CLEARING;
        }
      }
      yield return null;
    }

  }

  IEnumerator Clearing () {
    Debug.Log ("Clearing");
    // The piece is locked here only when lock down ended normally; Drop20G locks the piece itself
    // and leaves the state as SPAWNING.
    if (state == GameState.CLEARING) {
      manager.LockTet ();
    }
    Stack<int> linesToClear = manager.Clear ();
    int linesCleared = linesToClear.Count;
    if (linesCleared > 0) {
      switch (linesCleared) {
        case 1:
          AudioController.instance.PlaySound (x => x.lineClear1);
          break;
        case 2:
          AudioController.instance.PlaySound (x => x.lineClear2);
          break;
        case 3:
          AudioController.instance.PlaySound (x => x.lineClear3);
          break;
        case 4:
          AudioController.instance.PlaySound (x => x.tetris);
          break;
        default:
          Debug.LogError ("Numer of lines cleared > 0 but also > 4, something has gone very very wrong.");
          break;
      }
      yield return new WaitForSeconds (GameStandard.lineClearDelayFrames / 60f);
    }
    manager.ActualClear (linesToClear);
    manager.ReportLinesCleared (linesCleared);
    yield return null;

  }

  IEnumerator Pause () {
    while (paused) {
      yield return null;
    }
  }

  public void StopFSM () {
    StopAllCoroutines ();
  }
}
