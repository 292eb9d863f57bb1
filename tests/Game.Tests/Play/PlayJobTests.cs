/*
 * Plays whole games through the Player layer. Each test stores or opens a game with the PlayTest
 * helpers, acts with Finger moves, taps, drops and holds, advances time with StandInHost, and then
 * reads the playfield, preview, held piece, sounds and GameScreen values back. Cells are (x, y)
 * with y counting up from row 0 at the bottom, so falling shows as a negative dy in Moved. Most
 * tests start from Save(T, I, O, L), an empty board with T falling and I, O, L queued, which makes
 * spawn positions predictable.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using static TetType;

namespace Game.Tests.Play
{
    /// <summary>The jobs of a game, one test each, played through touches and read off the screen.</summary>
    public class PlayJobTests : PlayTest
    {
        /// <summary>
        /// The T's four cells just after spawning on an empty board, pointing up: a row of three at
        /// y 18 and a nub at (4, 19); other expected positions are offsets of these.
        /// </summary>
        static readonly (int x, int y)[] tAtSpawn = { (3, 18), (4, 18), (5, 18), (4, 19) };

        [Fact]
        public void PieceSpawnsFromThePreviewAndFallsByGravity()
        {
            OpenGame();
            var preview = Display.Next();
            Assert.Equal(3, preview.Count);
            // Before start, the first preview piece has no cells on the field.
            Assert.Empty(Cells(preview[0]));
            Click("InstructionPanel", "startButton");
            AfterEntryDelay();
            var spawned = Cells(preview[0]);
            Assert.Equal(4, spawned.Count);
            Assert.Equal(18, spawned.Min(c => c.y));
            // After the spawn the queue shifts: the old second and third entries lead, and a new
            // one is appended, so the count stays at 3.
            Assert.Equal(preview.Skip(1), Display.Next().Take(2));
            Assert.Equal(3, Display.Next().Count);
            StandInHost.RunSeconds(0.7f);
            // After 0.7 s more the piece has not moved yet; 0.2 s later it has fallen exactly one
            // row.
            Assert.Equal(spawned, Cells(preview[0]));
            StandInHost.RunSeconds(0.2f);
            Assert.Equal(Moved(spawned, 0, -1), Cells(preview[0]));
        }

        [Fact]
        public void MovesLeftAndRightAndStopsAtTheWalls()
        {
            StartGame(Save(T, I, O, L));
            Finger.Move(-1);
            Assert.Equal(Moved(tAtSpawn, -1, 0), Cells(T));
            Finger.Move(2);
            Assert.Equal(Moved(tAtSpawn, 1, 0), Cells(T));
            // After -1 and +2 the piece sits at +1; -5 would reach -4, but the wall stops it at
            // -3, where the leftmost cell is x 0 (3 - 3). Then +8 would reach +5 but stops at +4,
            // where the rightmost cell is 5 + 4 = 9, the last of ten columns.
            Finger.Move(-5);
            Assert.Equal(Moved(tAtSpawn, -3, 0), Cells(T));
            Finger.Move(8);
            Assert.Equal(Moved(tAtSpawn, 4, 0), Cells(T));
        }

        [Fact]
        public void TurnsClockwiseAndKicksOffTheWallByTheTable()
        {
            StartGame(Save(T, I, O, L));
            Finger.Tap();
            // One tap turns the T clockwise to point right: the row of three becomes a column at x
            // 4, and the nub moves to (5, 18).
            Assert.Equal(new[] { (4, 17), (4, 18), (5, 18), (4, 19) }, Cells(T));
            Assert.Equal("event:/SFX/Rotate", Sounds().Last());
            // Pointing right against the left wall, the next turn would poke out: the table's
            // first kick for state 1, (+1, 0), takes it back in.
            Finger.Move(-9);
            // Move(-9) stops at the wall, with the column on x 0.
            Assert.Equal(new[] { (0, 17), (0, 18), (1, 18), (0, 19) }, Cells(T));
            Finger.Tap();
            // Turning from right to down would place the row at x -1 to 1 with the nub at (0, 17);
            // the kick shifts it to x 0 to 2 with the nub at (1, 17).
            Assert.Equal(new[] { (1, 17), (0, 18), (1, 18), (2, 18) }, Cells(T));
        }

        [Fact]
        public void SoftDropAndHardDrop()
        {
            StartGame(Save(T, I, O, L));
            Finger.Down(3);
            Assert.Equal(Moved(tAtSpawn, 0, -3), Cells(T));
            Finger.Drop();
            // Three soft rows plus the hard drop add up to -18, so the flat side rests on row 0.
            Assert.Equal(Moved(tAtSpawn, 0, -18), Cells(T));
            Assert.Equal("event:/SFX/Lock", Sounds().Last());
            Assert.Equal("10", Screen("scoreText"));
            AfterEntryDelay();
            Assert.Equal(new[] { (3, 18), (4, 18), (5, 18), (6, 18) }, Cells(I));
        }

        [Fact]
        public void HoldsOncePerPiece()
        {
            StartGame(Save(T, I, O, L));
            Finger.Hold();
            Assert.Equal(T, Display.Held());
            Assert.Empty(Cells(T));
            Assert.Equal(new[] { (3, 18), (4, 18), (5, 18), (6, 18) }, Cells(I));
            Assert.Equal(new[] { O, L }, Display.Next().Take(2));
            Assert.Equal("event:/SFX/Hold", Sounds().Last());
            Finger.Hold();
            Assert.Equal(T, Display.Held());
            Assert.Equal(4, Cells(I).Count(c => c.y == 18));
            Finger.Drop();
            AfterEntryDelay();
            Finger.Hold();
            Assert.Equal(O, Display.Held());
            Assert.Equal(tAtSpawn, Cells(T));
        }

        [Fact]
        public void FullLinesClearTheRowsAboveFallAndScoreComboLevelAndCoinFollow()
        {
            var save = Save(I, I, O, L);
            Row(save, 0, "ZZZ....ZZZ");
            Row(save, 1, "ZZZ....ZZZ");
            Row(save, 2, "Z.........");
            // A score of 4990 and 4 lines of progress put a single clear just over the level
            // boundary.
            save.score = 4990;
            save.lineProgress = 4;
            // Expected scores come from CatNumberTools.GetScore with the arguments for the first
            // clear and for a following clear.
            int first = CatNumberTools.GetScore(1, 0);
            StartGame(save);
            Finger.Drop();
            // Waits for the line-clear delay, converted from frames at 60 per second, plus a 0.05
            // s margin.
            StandInHost.RunSeconds(GameStandard.lineClearDelayFrames / 60f + 0.05f);
            Assert.Contains("event:/SFX/LineClear1", Sounds());
            Assert.Equal("ZZZ....ZZZ", Row(0));
            Assert.Equal("Z.........", Row(1));
            Assert.Equal((4990 + first).ToString(), Screen("scoreText"));
            // Level 1 needs 5 lines; level 2 needs 10.
            Assert.Equal("2", Screen("levelText"));
            Assert.Equal("0 / 10", Screen("lineText"));
            Assert.Equal(1, SessionInfo.catoken);
            Assert.Contains("event:/SFX/CoinAwarded", Sounds());
            Assert.Equal("combo_1", ((Sprite)Screen("comboSprite.sprite")).name);

            int second = CatNumberTools.GetScore(1, 1);
            AfterEntryDelay();
            Finger.Drop();
            StandInHost.RunSeconds(GameStandard.lineClearDelayFrames / 60f + 0.05f);
            Assert.Equal("Z.........", Row(0));
            Assert.Equal("..........", Row(1));
            Assert.Equal((4990 + first + second).ToString(), Screen("scoreText"));
            Assert.Equal("combo_2", ((Sprite)Screen("comboSprite.sprite")).name);
            // The second clear awards no coin, so catoken stays at 1.
            Assert.Equal(1, SessionInfo.catoken);
        }

        [Fact]
        public void GhostLiesWhereThePieceLands()
        {
            var save = Save(T, I, O, L);
            Row(save, 0, "JJJJ.JJJJJ");
            StartGame(save);
            Finger.Move(2);
            var ghost = Cells(Display.ghost);
            // Moved two columns right, the T spans x 5 to 7; row 0 has its only hole at x 4, so
            // the ghost rests on row 1 with the nub at (6, 2).
            Assert.Equal(new[] { (5, 1), (6, 1), (7, 1), (6, 2) }, ghost);
            Finger.Drop();
            Assert.Equal(ghost, Cells(T));
        }

        [Fact]
        public void BlockedSpawnLosesTheAdPopupShowsAndContinuingClearsAboveTheBottomTen()
        {
            var save = Save(O, T, I, L);
            // The alternating rows each have one hole at opposite ends, so no line is complete,
            // and they fill rows 0 to 21, so the spawn is blocked.
            for (int y = 0; y < 22; y++) Row(save, y, y % 2 == 0 ? "JJJJJJJJJ." : ".LLLLLLLLL");
            StartGame(save);
            Assert.True(Shown("AdRewardPopup"));
            Assert.Contains("event:/SFX/LoseGame", Sounds());
            // A lost game leaves no save behind.
            Assert.False(StateSaver.SaveExists());
            Click("AdRewardPopup", "watchButton");
            StandInHost.RunSeconds(0.1f);
            Assert.False(Shown("AdRewardPopup"));
            // Continuing keeps rows 0 to 9 and empties every row from 10 up; row 9 is odd, so it
            // keeps its L pattern.
            Assert.Equal(".LLLLLLLLL", Row(9));
            for (int y = 10; y < Board.boardHeight; y++) Assert.Equal("..........", Row(y));
            Assert.True(Shown("InstructionPanel"));
            TetType next = Display.Next()[0];
            Click("InstructionPanel", "startButton");
            AfterEntryDelay();
            // Only rows 10 and up are read, because the kept lower rows may contain the same
            // letter as the new piece.
            var spawned = Cells(next).Where(c => c.y >= 10).ToList();
            Assert.Equal(4, spawned.Count);
            Assert.Contains(spawned, c => c.y == 18);
            StandInHost.RunSeconds(1f);
            Assert.Equal(Moved(spawned, 0, -1), Cells(next).Where(c => c.y >= 10));
        }

        [Fact]
        public void PauseStopsTheFallAndResumeRestartsIt()
        {
            StartGame(Save(T, I, O, L));
            Click("GameScreen", "optionButton");
            Assert.True(Shown("GameOptionScreen"));
            StandInHost.RunSeconds(3f);
            // While paused, three seconds pass and a tap is ignored, so the piece stays at its
            // spawn cells.
            Assert.Equal(tAtSpawn, Cells(T));
            Finger.Tap();
            Assert.Equal(tAtSpawn, Cells(T));
            Click("GameOptionScreen", "resumeButton");
            Assert.False(Shown("GameOptionScreen"));
            StandInHost.RunSeconds(1f);
            // One second after resuming is enough for one gravity step.
            Assert.Equal(Moved(tAtSpawn, 0, -1), Cells(T));
        }

        [Fact]
        public void SensitivityFromTheOptionsSetsTheDragStep()
        {
            StartGame(Save(T, I, O, L));
            Finger.Move(3); // at the stored 1, each step of the finger moves a column
            // Three columns right move the T's leftmost cell from x 3 to x 6.
            Assert.Equal(6, Cells(T).Min(c => c.x));
            Click("GameScreen", "optionButton");
            Assert.True(Finger.Slide("GameOptionScreen", "sensitivitySlider", 0.2f));
            Click("GameOptionScreen", "resumeButton");
            Finger.Move(-3); // at 0.2 it takes two steps
            // At 0.2, three steps left move the piece only one column, from x 6 to x 5.
            Assert.Equal(5, Cells(T).Min(c => c.x));
            // The slider value is written to the stored preferences.
            Assert.Equal(0.2f, PlayerPrefsManager.GetSensitivity());
        }

        [Fact]
        public void GameSavedOnQuitResumesWithBoardScoreLevelPreviewAndHold()
        {
            var save = Save(T, I, O, L);
            Row(save, 0, "SSSSS.SSSS");
            save.level = 3;
            save.score = 1234;
            StartGame(save);
            Finger.Hold();
            Finger.Move(-9);
            Finger.Drop();
            AfterEntryDelay();
            string[] board = Enumerable.Range(0, 17).Select(Row).ToArray();
            var next = Display.Next();
            // Quitting saves the game; NewProcess then resets the statics but keeps the data
            // folder, so StartGame resumes from the save.
            StandInHost.SendApplicationQuit();

            NewProcess();
            StartGame();
            Assert.Equal(board, Enumerable.Range(0, 17).Select(Row).ToArray());
            Assert.Equal("IIII......", board[1]);
            Assert.Equal(next, Display.Next());
            Assert.Equal(T, Display.Held());
            // After the resume, O from the preview spawns at x 4 and 5 on rows 18 and 19.
            Assert.Equal(new[] { (4, 18), (5, 18), (4, 19), (5, 19) }, Cells(O));
            Assert.Equal("3", Screen("levelText"));
            Assert.Equal((1234 + CatNumberTools.GetScore(0)).ToString(), Screen("scoreText"));
        }

        [Fact]
        public void StopGoesHome()
        {
            StartGame(Save(T, I, O, L));
            Click("GameScreen", "optionButton");
            Click("GameOptionScreen", "stopButton");
            Click("StopPopup", "yesButton");
            StandInHost.RunSeconds(0.5f);
            // Only the home screen is shown, and no preview box object is left.
            Assert.Equal(new[] { "HomeScreen" }, Display.Panels().Keys);
            Assert.Null(GameObject.FindGameObjectWithTag("PreviewBox"));
            // Stopping mid-game keeps the save, unlike stopping before the first piece.
            Assert.True(StateSaver.SaveExists());
        }

        [Fact]
        public void StopBeforeTheFirstPieceGoesHome()
        {
            OpenGame();
            Click("GameScreen", "optionButton");
            Click("GameOptionScreen", "stopButton");
            Click("StopPopup", "yesButton");
            StandInHost.RunSeconds(0.5f);
            Assert.True(Shown("HomeScreen"));
            Assert.False(Shown("GameScreen"));
            // No piece was ever played, so nothing is saved.
            Assert.False(StateSaver.SaveExists());
        }

        [Fact]
        public void NewPieceWearsTheChosenSkin()
        {
            PlayerPrefsManager.SetCurrentSkin("neon");
            // The skin is saved to preferences before NewProcess, so the restarted game has to
            // read it back from storage.
            PlayerPrefs.Save();
            NewProcess();
            StartGame(Save(T, I, O, L));
            Assert.Equal("neon", GameStandard.skinName);
            // The y filter picks the T on the field at spawn height out of any other T objects.
            var piece = Object.FindObjectsOfType<Tetromino>().Single(t => t.tetType == T && t.transform.position.y == 18);
            Assert.Equal("T", piece.bodySprite.sprite.name);
            Assert.All(piece.blocks, b => Assert.Equal("THead", b.headSprite.sprite.name));
        }
    }
}
