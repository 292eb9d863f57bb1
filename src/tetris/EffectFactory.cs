using SynoRel.scheduler;
using UnityEngine;

namespace tetris {
  /// <summary>
  /// Plays effect prefabs from Resources in the world.
  /// </summary>
  public class EffectFactory {
    private static EffectFactory _instance;
    public static EffectFactory instance { get { return _instance ?? (_instance = new EffectFactory ()); } }

    /// <summary>
    /// Instantiates the prefab at the place and removes it after lifetime seconds. A missing
    /// prefab is only logged: this runs from scheduled callbacks.
    /// </summary>
    public void emitEffectToWorld (string prefabPath, float lifetime, Vector3 position, Quaternion rotation) {
      var prefab = Resources.Load<GameObject> (prefabPath);
      if (prefab == null) {
        Debug.LogWarning ("Effect not found: " + prefabPath);
        return;
      }
      var effect = Object.Instantiate (prefab, position, rotation);
      SchedulerFactory.getScheduler ().addFixTimeSchedule (lifetime, () => {
        if (effect != null) Object.Destroy (effect);
      });
    }
  }
}
