using System;
using System.Collections.Generic;

/// <summary>
/// A game in progress, written and read with BinaryFormatter by StateSaver.
/// </summary>
[Serializable]
public class GameSave {
	public int score;
	public TetType currentTet;
	public bool swapped;
	public TetType[,] boardImage;
	public int level;
	public int lineProgress;
	public Queue<TetType> previewQueue = new Queue<TetType>();
	public TetType heldTet = TetType.NONE;
}
