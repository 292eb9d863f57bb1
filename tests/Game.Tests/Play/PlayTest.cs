using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BelteRel.Collections;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Play
{
    /// <summary>
    /// A game played as the Player plays it: the Player's scenes, its finger and its reading of the
    /// screen, over frames of 1/60 s. Each test is a fresh application with its own data folder.
    /// </summary>
    public abstract class PlayTest : IDisposable
    {
        readonly string dataDir = Path.Combine(Path.GetTempPath(), "play-test-" + Guid.NewGuid().ToString("N"));

        protected PlayTest()
        {
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(AppContext.BaseDirectory, "server.json"));
            NewProcess();
        }

        public void Dispose()
        {
            Assert.Empty(StandInHost.loggedExceptions);
            NewProcess();
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }

        /// <summary>
        /// The application starts anew: no objects, and the game's statics as a new process has
        /// them (the data folder stays).
        /// </summary>
        internal static void NewProcess()
        {
            StandInHost.Reset();
            foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                FieldInfo single = type.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
                if (single != null) single.SetValue(null, null);
            }
            SetStatic(typeof(SceneManager), "sceneUnloaded", null);
            SetStatic(typeof(IntermissionMain), "loaded", false);
            SetStatic(typeof(UIPanelElement), "panelStack", new PluckableStack<UIPanelElement>());
            SetStatic(typeof(Board), "board", new Block[Board.boardWidth, Board.boardHeight]);
            GameManager.level = 1;
            GameManager.lastGameSave = null;
            GameMain.instance = null;
            Timer.instance = null;
            SessionInfo.catoken = 0;
            GameStandard.skinName = string.Empty;
            Scenes.Register();
        }

        static void SetStatic(Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
        }

        /// <summary>A saved game: its falling piece, the preview, an empty board at level 1.</summary>
        protected static GameSave Save(TetType current, params TetType[] preview)
        {
            var save = new GameSave { currentTet = current, level = 1, boardImage = new TetType[Board.boardWidth, Board.boardHeight] };
            for (int x = 0; x < Board.boardWidth; x++)
                for (int y = 0; y < Board.boardHeight; y++)
                    save.boardImage[x, y] = TetType.NONE;
            foreach (TetType t in preview) save.previewQueue.Enqueue(t);
            return save;
        }

        /// <summary>Fills a row of a saved board from a pattern such as "JJJ....JJJ".</summary>
        protected static void Row(GameSave save, int y, string cells)
        {
            for (int x = 0; x < Board.boardWidth; x++)
                save.boardImage[x, y] = cells[x] == '.' ? TetType.NONE : (TetType)Enum.Parse(typeof(TetType), cells[x].ToString());
        }

        /// <summary>
        /// The start as the Player's user makes it: the Intermission scene, then play on the home
        /// screen (which resumes the stored game, if any), then start on the instructions.
        /// </summary>
        protected static void StartGame(GameSave stored = null)
        {
            OpenGame(stored);
            Click("InstructionPanel", "startButton");
            AfterEntryDelay();
        }

        /// <summary>As far as the instructions, before the first piece.</summary>
        protected static void OpenGame(GameSave stored = null)
        {
            if (stored != null) StateSaver.SaveState(stored);
            SceneManager.LoadSceneAsync("Intermission", LoadSceneMode.Single);
            StandInHost.RunSeconds(0.5f);
            Click("HomeScreen", "playButton");
            StandInHost.RunSeconds(0.5f);
        }

        protected static void AfterEntryDelay()
        {
            StandInHost.RunSeconds(GameStandard.entryDelayFrames / 60f + 0.05f);
        }

        protected static void Click(string panel, string button)
        {
            Assert.True(Finger.Click(panel, button), "no " + button + " on a shown " + panel);
        }

        protected static bool Shown(string panel)
        {
            return Display.Panels().ContainsKey(panel);
        }

        /// <summary>The cells showing a letter (or the ghost mark), as (x, y).</summary>
        protected static List<(int x, int y)> Cells(char mark)
        {
            char[,] field = Display.Playfield();
            var cells = new List<(int x, int y)>();
            for (int y = 0; y < Board.boardHeight; y++)
                for (int x = 0; x < Board.boardWidth; x++)
                    if (field[y, x] == mark) cells.Add((x, y));
            return cells;
        }

        protected static List<(int x, int y)> Cells(TetType piece)
        {
            return Cells(piece.ToString()[0]);
        }

        protected static List<(int x, int y)> Moved(IEnumerable<(int x, int y)> cells, int dx, int dy)
        {
            return cells.Select(c => (c.x + dx, c.y + dy)).ToList();
        }

        /// <summary>A row of the board as letters, the ghost left out.</summary>
        protected static string Row(int y)
        {
            char[,] field = Display.Playfield();
            return new string(Enumerable.Range(0, Board.boardWidth).Select(x => field[y, x] == Display.ghost ? Display.empty : field[y, x]).ToArray());
        }

        protected static List<string> Sounds()
        {
            return FMODUnity.RuntimeManager.played;
        }

        protected static object Screen(string key)
        {
            return GameScreen.instance[key];
        }
    }
}
