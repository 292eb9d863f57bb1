/*
 * Formulas for score per clear from level, lines and combo, for gravity per level and for lines
 * per level.
 */
using UnityEngine;

public class CatNumberTools {

  public static int GetScore (int lineCleared, int combo = 0) {
    // linescore chart
    int difficulty = GameManager.level * 100;
    int chart = lineCleared;
    if (lineCleared == 0) {
      return Mathf.RoundToInt (0.1f * difficulty);
    } else {
      if (lineCleared > 1) {
        chart++;
      }
      if (combo > 0) {
        chart += combo;
      }
    }
    // Each loop steps chart down one unit and adds a bonus. For example, level 1 with four lines
    // and no combo gives chart 5 and chartMul 8, which is 800 points.
    int chartMul = 1;
    while (chart > 5) {
      chart--;
      chartMul += 2;
    }
    while (chart > 4) {
      chart--;
      chartMul += 3;
    }
    while (chart > 3) {
      chart--;
      chartMul += 2;
    }
    while (chart > 1) {
      chart--;
      chartMul++;
    }
    return difficulty * chartMul;
  }

  public static float GetFramesPerDrop (int level) {
    return GameStandard.initialFramesPerDrop * Mathf.Pow (0.8f, level - 1);
  }

  public static int GetLinesReq (int level) {
    return level * 5;
  }

}
