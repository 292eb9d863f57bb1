/*
 * Checks local persistence against the per-test data folder: the game save round trip, the capped
 * list of pending game data, the play timer carried over through PlayerPrefs, owned skins in a
 * JSON file, and nested store receipts read with JsonUtility. Each test starts with no files, so
 * the first assertions of "nothing saved yet" hold.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonParams;
using UnityEngine;
using Xunit;

namespace Game.Tests.Game
{
    public class SaveJobTests : GameTestBase
    {
        /// <summary>
        /// JSON-encodes s with quotes and escapes, so a whole JSON text can be embedded as a string
        /// value inside another.
        /// </summary>
        static string Quote(string s)
        {
            return System.Text.Json.JsonSerializer.Serialize(s);
        }

        [Fact]
        public void GameIsSavedAndReadBack()
        {
            var save = new GameSave();
            save.score = 12345;
            save.currentTet = TetType.T;
            save.swapped = true;
            save.boardImage = new TetType[10, 24];
            // Every cell is set to NONE first, so an untouched cell such as [5, 5] has a known
            // value to compare after loading.
            for (int x = 0; x < 10; x++) for (int y = 0; y < 24; y++) save.boardImage[x, y] = TetType.NONE;
            save.boardImage[0, 0] = TetType.I;
            save.boardImage[9, 1] = TetType.Z;
            save.level = 3;
            save.lineProgress = 7;
            save.previewQueue.Enqueue(TetType.O);
            save.previewQueue.Enqueue(TetType.S);
            save.heldTet = TetType.L;
            Assert.False(StateSaver.SaveExists());
            StateSaver.SaveState(save);
            Assert.True(File.Exists(Path.Combine(dataDir, "gamestate.byte")));

            GameSave back = StateSaver.LoadState();
            Assert.Equal(12345, back.score);
            Assert.Equal(TetType.T, back.currentTet);
            Assert.True(back.swapped);
            Assert.Equal(TetType.I, back.boardImage[0, 0]);
            Assert.Equal(TetType.Z, back.boardImage[9, 1]);
            Assert.Equal(TetType.NONE, back.boardImage[5, 5]);
            Assert.Equal(3, back.level);
            Assert.Equal(7, back.lineProgress);
            Assert.Equal(new[] { TetType.O, TetType.S }, back.previewQueue.ToArray());
            Assert.Equal(TetType.L, back.heldTet);
            // A new GameSave holds NONE, so the L read back above must have come from the file.
            Assert.Equal(TetType.NONE, new GameSave().heldTet);

            StateSaver.DeleteSave();
            Assert.False(StateSaver.SaveExists());
        }

        [Fact]
        public void PendingGameDataIsCappedLoadedAndCleared()
        {
            Assert.False(StateSaver.HasPendingGame());
            // Three more saves than the cap, so the load must drop the extra three and return
            // exactly maxSavedPendingData entries.
            for (int i = 0; i < GameStandard.maxSavedPendingData + 3; i++)
                StateSaver.SavePendingGameData(new GameData());
            Assert.True(StateSaver.HasPendingGame());
            List<GameData> pending = StateSaver.LoadPendingGameData();
            Assert.Equal(GameStandard.maxSavedPendingData, pending.Count);
            Assert.All(pending, Assert.NotNull);
            StateSaver.ClearPendingGames();
            Assert.False(StateSaver.HasPendingGame());

            File.WriteAllText(Path.Combine(dataDir, "miscp.byte"), "not a list");   // unreadable: a new save starts afresh
            StateSaver.SavePendingGameData(new GameData());
            Assert.Single(StateSaver.LoadPendingGameData());
        }

        [Fact]
        public void PlayTimerAddsUpAndPersists()
        {
            // Five seconds are stored before the timer exists; two seconds of frames should bring
            // it to about 7, and the range allows for frame stepping.
            PlayerPrefsManager.SetTime(5f);
            var go = new GameObject("Timer");
            Timer timer = go.AddComponent<Timer>();
            Assert.Same(timer, Timer.instance);
            Assert.True(Timer.IsInitialized());
            StandInHost.RunSeconds(2f);
            Assert.InRange(timer.GetTime(), 6.9f, 7.1f);
            // The quit event goes out before Reset, so the timer can store its total; the second
            // timer must read about 7 back without running any frames.
            StandInHost.SendApplicationQuit();

            StandInHost.Reset(); // drops the PlayerPrefs cache: the value comes back from the file
            Timer again = new GameObject("Timer").AddComponent<Timer>();
            Assert.Same(again, Timer.instance);
            Assert.InRange(again.GetTime(), 6.9f, 7.1f);
        }

        [Fact]
        public void OwnedSkinsAreKept()
        {
            Assert.Empty(SkinStoreManager.GetOwnedSkins());
            SkinStoreManager.AddSkin("neon");
            SkinStoreManager.AddSkin("gold");
            // Adding "neon" again leaves one key; keys are sorted for the comparison because
            // dictionary order is not fixed.
            SkinStoreManager.AddSkin("neon");
            Assert.Equal(new[] { "gold", "neon" }, SkinStoreManager.GetOwnedSkins().Keys.OrderBy(k => k));
            // A corrupt skins file reads as no skins rather than throwing.
            File.WriteAllText(Path.Combine(dataDir, "skins.json"), "{ broken");
            Assert.Empty(SkinStoreManager.GetOwnedSkins());
        }

        [Fact]
        public void PurchaseReceiptsParseThroughJsonUtility()
        {
            // The purchase JSON is a string inside the payload, which is itself a string inside
            // the receipt, so two levels of escaped JSON must be parsed to reach productId.
            string json = "{\"orderId\":\"GPA.1\",\"packageName\":\"app\",\"productId\":\"skin.gold\",\"purchaseTime\":1700000000000,"
                + "\"purchaseState\":0,\"purchaseToken\":\"tok\",\"autoRenewing\":false}";
            string payload = "{\"json\":" + Quote(json) + ",\"signature\":\"sig\"}";
            string receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA.1\",\"Payload\":" + Quote(payload) + "}";

            UnityIAPReceiptData data = JsonUtility.FromJson<UnityIAPReceiptData>(receipt);
            Assert.Equal("GooglePlay", data.Store);
            Assert.Equal("sig", data.payloadData.signature);
            IAPReceiptJSONData inner = data.payloadData.jsonData;
            Assert.Equal("skin.gold", inner.productId);
            Assert.Equal("tok", inner.purchaseToken);
            // 1700000000000 is beyond the int range, so purchaseTime has to be read as a long.
            Assert.Equal(1700000000000L, inner.purchaseTime);
            Assert.Equal("[JSONData: orderId=GPA.1, productId=skin.gold, purchaseToken=tok]", inner.ToString());
        }
    }
}
