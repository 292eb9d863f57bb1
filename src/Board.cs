/*
 * Keeps a static 10 by 24 grid of placed blocks, indexed by rounding each block's world position,
 * so one world unit is one cell and row 0 is the bottom. Pieces are tested with IsValidPosition
 * and committed with WriteToBoard. CheckForClears then finds full rows and starts their animation,
 * and ActualClear removes them and shifts the rows above down. Since the grid is static it
 * outlives any one Board component, and EmptyBoard only drops references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour {

  public const int boardWidth = 10;
  public const int boardHeight = 24;

  static Block[,] board = new Block[boardWidth, boardHeight];

  /// <summary>
  /// Bounds are checked first so IsTetClear never indexes outside the array.
  /// </summary>
  public static bool IsValidPosition (Tetromino tet) {
    if (IsTetOutOfBound (tet)) {
      return false;
    }
    if (!IsTetClear (tet)) {
      return false;
    }
    return true;
  }

  static bool IsTetOutOfBound (Tetromino tet) {
    foreach (var block in tet.blocks) {
      int x = Mathf.RoundToInt (block.transform.position.x);
      int y = Mathf.RoundToInt (block.transform.position.y);
      if (x < 0 || x > boardWidth - 1 || y < 0 || y > boardHeight - 1) {
        return true;
      }
    }
    return false;
  }

  static bool IsTetClear (Tetromino tet) {
    foreach (var block in tet.blocks) {
      int x = Mathf.RoundToInt (block.transform.position.x);
      int y = Mathf.RoundToInt (block.transform.position.y);
      if (board[x, y] != null) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// If a cell is taken, this throws, and any blocks of the piece written before that cell stay in
  /// the grid.
  /// </summary>
  public static void WriteToBoard (Tetromino tet) {
    Debug.Log ("Board: writing to board");
    foreach (var block in tet.blocks) {
      int x = Mathf.RoundToInt (block.transform.position.x);
      int y = Mathf.RoundToInt (block.transform.position.y);
      if (board[x, y] == null) {
        board[x, y] = block;
      } else {
        throw new System.InvalidOperationException ("WriteToBoard failed: Board space occupied");
      }
    }
  }

  /// <summary>
  /// Rows are pushed bottom to top, so the stack yields the highest full row first. Iterating it
  /// plays the disappear animation on every block of each row.
  /// </summary>
  public Stack<int> CheckForClears () {
    Stack<int> linesToClear = new Stack<int> ();

    for (int lineNo = 0; lineNo < boardHeight; ++lineNo) {
      if (IsLineFilled (lineNo)) {
        linesToClear.Push (lineNo);
      }
    }
    var sum = 0f;
    foreach (var lineNo in linesToClear) {
      sum += lineNo;
      for (int x = 0; x < boardWidth; x++) {
        board[x, lineNo].PlayDisappearAnim ();
      }
    }
    // Tetris Clear FX
    if (linesToClear.Count == 4) {
      // Averaging the four row indices centres the effect vertically. For example, rows 0 to 3 sum
      // to 6 and give y 1.5, and x 4.5 is midway across columns 0 to 9.
      sum /= 4f;
      var fxPos = new Vector3 (4.5f, sum, 0);
      tetris.EffectFactory.instance.emitEffectToWorld ($"Game Prefabs/FX/ani_clear_frame_big", 1.5f, fxPos, Quaternion.identity);
    }
    return linesToClear;
  }

  /// <summary>
  /// The highest row is popped first. Clearing a row shifts only the rows above it, so the lower
  /// row indices still in the stack stay correct.
  /// </summary>
  public void ActualClear (Stack<int> linesToClear) {
    // clear every line from stack;
    while (linesToClear.Count > 0) {
      int lineNo = linesToClear.Pop ();
      ClearLine (lineNo);
      CollapseFrom (lineNo + 1);
    }
  }

  public void Clear10Lines () {
    Stack<int> linesToClear = new Stack<int> ();
    // Starts at boardWidth, which is 10, so rows 10 through 23 are removed, top row first.
    for (int i = boardWidth; i < boardHeight; ++i) {
      linesToClear.Push (i);
    }
    // clear every line from stack;
    while (linesToClear.Count > 0) {
      int lineNo = linesToClear.Pop ();
      ClearLineNoRestriction (lineNo);
      CollapseFrom (lineNo + 1);
    }
  }

  public void ClearAllAbove (int lineNo) {
    Stack<int> linesToClear = new Stack<int> ();
    // clear every line above lineNo;
    for (int i = lineNo + 1; i < boardHeight; ++i) {
      linesToClear.Push (i);
    }
    // clear every line from stack;
    while (linesToClear.Count > 0) {
      int line = linesToClear.Pop ();
      ClearLineNoRestriction (line);
      CollapseFrom (line + 1);
    }
  }

  void ClearLineNoRestriction (int lineNo) {
    for (int x = 0; x < boardWidth; x++) {
      if (board[x, lineNo] != null) {
        if (board[x, lineNo].intact) {
          board[x, lineNo].tetParent.Hide ();
        }
        Destroy (board[x, lineNo].gameObject);
      }
      board[x, lineNo] = null;
    }
  }

  bool IsLineFilled (int lineNo) {
    for (int x = 0; x < boardWidth; x++) {
      if (board[x, lineNo] == null) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Every cell must be filled, as IsLineFilled checks; an empty cell would throw a null reference.
  /// </summary>
  void ClearLine (int lineNo) {
    for (int x = 0; x < boardWidth; x++) {
      if (board[x, lineNo].intact) {
        board[x, lineNo].tetParent.Hide ();
      }
      Destroy (board[x, lineNo].gameObject);
      board[x, lineNo] = null;
    }
  }

  /// <summary>
  /// Moves every row from lineNo upward down by one. Loose blocks are translated in DropLine, while
  /// blocks still in a Tetromino move when their parent, collected once in tetSeen, is translated.
  /// </summary>
  void CollapseFrom (int lineNo) {
    var tetSeen = new List<Tetromino> ();
    for (int i = lineNo; i < boardHeight; i++) {
      DropLine (i, tetSeen);
    }
    foreach (var tet in tetSeen) {
      tet.transform.Translate (Vector3.down, Space.World);
    }
  }

  void DropLine (int lineToDrop, List<Tetromino> tets) {
    for (int x = 0; x < boardWidth; x++) {
      if (board[x, lineToDrop] != null) {
        if (board[x, lineToDrop].intact) {
          if (!tets.Contains (board[x, lineToDrop].tetParent)) {
            tets.Add (board[x, lineToDrop].tetParent);
          }
          // Only the grid reference moves here; the world position follows when CollapseFrom
          // translates the parent.
          board[x, lineToDrop - 1] = board[x, lineToDrop];
          board[x, lineToDrop] = null;
        } else {
          board[x, lineToDrop].transform.Translate (Vector3.down, Space.World);
          board[x, lineToDrop - 1] = board[x, lineToDrop];
          board[x, lineToDrop] = null;
        }
      }

    }
  }

  public void EmptyBoard () {
    for (int i = boardHeight - 1; i >= 0; --i) {
      for (int x = 0; x < boardWidth; ++x) {
        board[x, i] = null;
      }
    }
  }

  public TetType[, ] GetBoardImage () {
    var image = new TetType[boardWidth, boardHeight];
    for (int x = 0; x < boardWidth; ++x) {
      for (int y = 0; y < boardHeight; ++y) {
        if (board[x, y] == null) {
          TetType type = TetType.NONE;
          image[x, y] = type;
        } else {
          TetType type = board[x, y].type;
          image[x, y] = type;
        }
      }
    }
    return image;
  }

  public void FillBoardWithImage (GameSave save) {
    for (int x = 0; x < boardWidth; ++x) {
      for (int y = 0; y < boardHeight; ++y) {
        if (save.boardImage[x, y] == TetType.NONE) {
          board[x, y] = null;
        } else {
          // Blocks come from the factory by the type cast to int and are placed at world (x, y),
          // matching the rounding used for lookups.
          board[x, y] = TetFactory.instance.GetBlock ((int) save.boardImage[x, y]);
          board[x, y].type = save.boardImage[x, y];
          board[x, y].transform.position = new Vector3 (x, y);
        }
      }

    }

  }

}
