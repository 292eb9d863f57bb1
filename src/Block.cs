/*
 * Controls one block's sprite and clear animation. A block under a Tetromino takes its type and
 * starts hidden; a loose block is marked not intact and shown.
 */
using UnityEngine;

public class Block : MonoBehaviour {
  [HideInInspector]
  public TetType type;

  public SpriteRenderer headSprite;
  public Animator animator;

  public Tetromino tetParent;
  int disappearId;

  public bool intact = true;

  void Awake () {
    tetParent = GetComponentInParent<Tetromino> ();
    headSprite = GetComponent<SpriteRenderer> ();
    animator = GetComponent<Animator> ();
    disappearId = Animator.StringToHash ("disappearTrigger");
    if (tetParent != null) {
      type = tetParent.tetType;
      Hide ();
    } else {
      intact = false;
      Show ();
    }

  }

  public void ResetRot () {
    transform.rotation = Quaternion.identity;
  }

  public void Show () {
    headSprite.enabled = true;
  }

  public void Hide () {
    headSprite.enabled = false;
  }

  /// <summary>
  /// The position is captured before scheduling, so the delayed effect appears where the block
  /// stood when the clear began, even if the block later moves or is destroyed.
  /// </summary>
  public void PlayDisappearAnim () {
    animator.SetTrigger (disappearId);
    Vector3 fxPos = transform.position;
    // emit FX
    SynoRel.scheduler.SchedulerFactory.getScheduler ().addFixTimeSchedule (0.28333333f, () => tetris.EffectFactory.instance.emitEffectToWorld ($"Game Prefabs/FX/fx_small_disappear", 1f, fxPos, Quaternion.identity));
  }

}
