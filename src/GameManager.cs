/*
 * Holds the session's score, level, lines, combo and coin progress, and in Awake adds the spawner,
 * board, input and state machine to its own object. Gestures arrive as Move, Rotate, Drop, Drop20G
 * and Store. The machine calls Spawn, LockTet, Clear, ActualClear and ReportLinesCleared in turn
 * order. Start restores a stored GameSave before starting the machine, and SaveGame writes the
 * session back on app pause or quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {
  bool _inputEnabled;
  public bool inputEnabled {
    get { return _inputEnabled; }
    set {
      _inputEnabled = value;
      Debug.LogWarning ("Input changed to: " + _inputEnabled);
    }
  }

  public static GameSave lastGameSave;

  /// <summary>
  /// Static, so it outlives instances, and InitializeStats reads it rather than resetting it.
  /// </summary>
  public static int level = 1;

  public int highscore = 0;
  public string highscoreName = string.Empty;
  public int comboCount = 0;
  public static float scoreMultiplier = 1f;

  public float framesPerDrop = GameStandard.initialFramesPerDrop;

  public int currentScore;

  int pointsToNextCoin = 0;

  public int lineProgress;
  int linesToNextLevel;

  public int totalLines;

  bool swappedThisTurn;

  Tetromino _currentTet;
  /// <summary>
  /// Each assignment calls EnterPlay on the new piece, so the value must not be null.
  /// </summary>
  Tetromino currentTet {
    get { return _currentTet; }
    set {
      _currentTet = value;
      _currentTet.EnterPlay ();
    }
  }

  TetSpawner spawner;
  Board board;
  InputManager input;
  GameFSM machine;

  void Awake () {
    spawner = gameObject.AddComponent<TetSpawner> ();
    board = gameObject.AddComponent<Board> ();
    input = gameObject.AddComponent<InputManager> ();
    machine = gameObject.AddComponent<GameFSM> ();
    InitializeStats ();
  }

  void Start () {
    // Awake has already run InitializeStats, so the loaded values overwrite the fresh defaults.
    if (lastGameSave != null) {
      LoadSave (lastGameSave);
    }
    machine.StartFSM ();
  }

  void InitializeStats () {
    comboCount = 0;
    currentScore = 0;
    linesToNextLevel = CatNumberTools.GetLinesReq (level);
    lineProgress = 0;
    totalLines = 0;
    swappedThisTurn = false;
    framesPerDrop = CatNumberTools.GetFramesPerDrop (level);
    pointsToNextCoin = 0;
    UpdateScoreBoard ();
  }

  void LoadSave (GameSave save) {
    spawner.LoadFrom (save);
    board.FillBoardWithImage (save);
    currentScore = save.score;
    swappedThisTurn = save.swapped;
    level = save.level;
    framesPerDrop = CatNumberTools.GetFramesPerDrop (level);
    linesToNextLevel = CatNumberTools.GetLinesReq (level);
    lineProgress = save.lineProgress;
    // Coin progress is rebuilt from the score alone, as the remainder after whole coin intervals.
    pointsToNextCoin = currentScore % GameStandard.pointsPerCoin;
    UpdateScoreBoard ();
  }

  public void StartGame () {
    machine.state = GameState.SPAWNING;
  }

  public void Lose () {
    AudioController.instance.PlaySound (x => x.onLoseGame);
    machine.state = GameState.LOST;
  }

  public void Move (Tetromino.Direction dir) {
    currentTet.Move (dir);
  }

  public bool Rotate () {
    return currentTet.Rotate ();
  }

  /// <summary>
  /// Falls until Drop fails. The piece is locked and the state forced to SPAWNING only during
  /// placement, which ends the machine's placement loop and skips its own lock.
  /// </summary>
  public void Drop20G () {
    while (currentTet.Drop ()) { }
    if (machine.state == GameState.DROPPING || machine.state == GameState.PRELOCKDOWN) {
      inputEnabled = false;
      LockTet ();
      machine.state = GameState.SPAWNING;
    }
  }

  public bool Drop () {
    return currentTet.Drop ();
  }

  public void LockTet () {
    AudioController.instance.PlaySound (x => x.lockPosition);
    currentTet.Set ();
  }

  public void Store () {
    // Holding is allowed once per turn; ResetTurn clears the flag at the next spawn.
    if (!swappedThisTurn) {
      AudioController.instance.PlaySound (x => x.saveBlock);
      currentTet.KillGhost ();
      currentTet = spawner.SwapTet (currentTet);
      swappedThisTurn = !swappedThisTurn;
    }
  }

  public void Spawn () {
    var tet = spawner.GetTet ();
    currentTet = tet;
  }

  public void ResetTurn () {
    swappedThisTurn = false;
  }

  public bool IsTetLockable () {
    return currentTet.LockablePosition ();
  }

  public Stack<int> Clear () {
    return board.CheckForClears ();
  }

  public void ActualClear (Stack<int> linesToClear) {
    board.ActualClear (linesToClear);
  }

  public void ReportLinesCleared (int lines) {
    // A turn with no lines resets the combo before scoring. The combo used is the value before
    // this clear, so the first clear in a chain scores with combo 0.
    if (lines == 0) {
      comboCount = 0;
    }
    int scoreReceived = CatNumberTools.GetScore (lines, comboCount);
    currentScore += scoreReceived;
    if (lines > 0) {
      comboCount++;
    }
    totalLines += lines;
    lineProgress += lines;
    // Progress beyond the requirement is discarded, since LevelUp sets lineProgress to 0.
    if (lineProgress >= linesToNextLevel) {
      // level up
      LevelUp ();
    }
    pointsToNextCoin += scoreReceived;
    if (pointsToNextCoin >= GameStandard.pointsPerCoin) {
      // At most one coin is given per call, and the remainder carries over. For example, with 1000
      // points per coin, 950 plus 300 leaves 250.
      pointsToNextCoin = pointsToNextCoin % GameStandard.pointsPerCoin;
      SessionInfo.catoken++;
      ScoreBar.instance.PlayCoinAwardedAnim ();
      AudioController.instance.PlaySound (x => x.onCoinAwarded);
    }

    UpdateScoreBoard ();
  }

  void LevelUp () {
    level++;
    linesToNextLevel = CatNumberTools.GetLinesReq (level);
    lineProgress = 0;
    framesPerDrop = CatNumberTools.GetFramesPerDrop (level);
  }

  void UpdateScoreBoard () {
    GameScreen.instance.UpdateScore (currentScore);
    GameScreen.instance.UpdateLevel (level);
    GameScreen.instance.UpdateLineReq (lineProgress, linesToNextLevel);
    GameScreen.instance.SetCoinProgress (pointsToNextCoin);
    GameScreen.instance.SetCombo (comboCount);
  }

  public void PauseUnPause () {
    machine.paused = !machine.paused;
    inputEnabled = !machine.paused;
    AudioController.instance.Mute (machine.paused);
  }

  private void OnApplicationPause (bool paused) {
    if (paused) {
      if (currentTet != null) {
        SaveGame ();
      }
    }
  }

  void OnApplicationQuit () {
    if (currentTet != null) {
      SaveGame ();
    }
  }

  public void SaveGame () {
    // A lost game is not saved, as its save was deleted on loss, nor one with no piece yet.
    if (machine.state != GameState.LOST && currentTet != null) {
      var save = new GameSave ();
      save.score = currentScore;
      save.currentTet = currentTet.tetType;
      save.swapped = swappedThisTurn;
      save.boardImage = board.GetBoardImage ();
      save.level = level;
      save.lineProgress = lineProgress;
      spawner.SaveInto (save);
      StateSaver.SaveState (save);
    }
  }

  /// <summary>
  /// Resumes after a loss: it removes the current piece, clears rows 10 and above, and restarts the
  /// machine in PREGAME, where it waits until the state changes, for example through StartGame.
  /// </summary>
  public void Continue () {
    // clean up
    Destroy (currentTet.gameObject);
    board.Clear10Lines ();
    spawner.Continue ();
    machine.StartFSM ();
    InstructionPanel.instance.showPanel ();
  }
}
