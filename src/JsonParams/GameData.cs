using System;

namespace JsonParams {
  /// <summary>
  /// The record of a finished game, kept while it waits to be sent.
  /// </summary>
  [Serializable]
  public class GameData {
    public int score;
    public int level;
    public int lines;
  }
}
