/*
 * Runs screens and the network client against the server data file chosen in GameTestBase, pumping
 * frames until the requests finish. Results are read back from the screens' models by dotted key
 * paths, such as "highscoreList.list" or "messageText", rather than from views. The tests cover
 * world and friends rankings, a failing server reaching the generic popup, the best score on the
 * game screen, and the skin catalogue with its name, price and sprite resolvers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelteRel.Utilities;
using BrainCloud;
using SynoRel.concurrent;
using SynoRel.observable;
using UnityEngine;
using Xunit;

namespace Game.Tests.Game
{
    public class ServerJobTests : GameTestBase
    {
        /// <summary>
        /// Each row of the bound list becomes a rank, name and score string; the cast throws if the
        /// key holds something other than a sequence of maps.
        /// </summary>
        static List<string[]> Rows()
        {
            var list = (Seq<Map<string, object>>)HighscoreScreen.instance["highscoreList.list"];
            var rows = new List<string[]>();
            for (int i = 0; i < list.count; i++)
                rows.Add(new[] { (string)list[i]["rankText"], (string)list[i]["nameText"], (string)list[i]["scoreText"] });
            return rows;
        }

        /// <summary>
        /// Joins the rows into one string for a single comparison, e.g. two rows give "1,Bo,91000
        /// 2,Di,77000".
        /// </summary>
        static string Flat(List<string[]> rows)
        {
            return string.Join(" ", rows.Select(r => string.Join(",", r)));
        }

        [Fact]
        public void WorldHighscoresAreRankedFromTheServer()
        {
            HighscoreScreen.instance.showPanel();
            Assert.Empty(Rows()); // the filler rows are gone while the request runs
            Pump(() => Rows().Count > 0);
            // Rows come in descending score order, numbered from 1.
            Assert.Equal("1,Bo,91000 2,Di,77000 3,Ed,30100 4,Cy,15500 5,Ada,4200", Flat(Rows()));
            var first = (Seq<Map<string, object>>)HighscoreScreen.instance["highscoreList.list"];
            Assert.Equal("http://avatars.test/bo.png", first[0]["avatar.texture2d"]);
            // Index 3 is the fourth row, Cy, whose avatar is switched off.
            Assert.False((bool)first[3]["avatar.enable"]);
            HighscoreScreen.instance.hidePanel();
        }

        [Fact]
        public void FriendsHighscoresKeepOnlyFriends()
        {
            HighscoreScreen.instance.showPanel();
            Pump(() => Rows().Count > 0);
            ((OnElementCallback)HighscoreScreen.instance["friendsButton.leftClickCallback"])(null);
            Pump(() => Rows().Count > 0);
            // Ranks are numbered again from 1 within the friends list, so Ed is 1 here although he
            // was 3 worldwide.
            Assert.Equal("1,Ed,30100 2,Cy,15500 3,Ada,4200", Flat(Rows()));
            HighscoreScreen.instance.hidePanel();
        }

        [Fact]
        public void ServerFailureReachesGenericPopup()
        {
            // A server data file that does not exist makes the request fail; this overrides the
            // value the base constructor set.
            Environment.SetEnvironmentVariable("GAME_SERVER_DATA", TestFile("missing.json"));
            HighscoreScreen.instance.showPanel();
            // Waits until the highscore screen has closed itself after the failure.
            Pump(() => !(bool)HighscoreScreen.instance["enable"]);
            Assert.Contains("Can't reach the server", (string)GenericPopup.instance["messageText"]);
            Assert.True((bool)GenericPopup.instance["enable"]);
            Assert.False((bool)HighscoreScreen.instance["enable"]);
            // Text that is not JSON must be handled without throwing; the JSON error that follows
            // puts its status_message into the popup.
            NetworkFailureHandlers.SortJsonErrors("not json {");
            NetworkFailureHandlers.SortJsonErrors("{\"status\":400,\"reason_code\":40002,\"status_message\":\"unknown skin filter\"}");
            Assert.Equal("unknown skin filter", GenericPopup.instance["messageText"]);
            GenericPopup.instance.hidePanel();
        }

        [Fact]
        public void BestScoreShowsOnGameScreen()
        {
            var go = new GameObject("GameMain");
            go.SetActive(false); // no Awake: only the manager the screen writes to
            GameMain.instance = go.AddComponent<GameMain>();
            GameMain.instance.manager = go.AddComponent<GameManager>();
            GameScreen.instance.showPanel();
            // Waits for the score request to fill in the manager, which the game screen writes to.
            Pump(() => GameMain.instance.manager.highscore != 0);
            Assert.Equal("Bo", GameScreen.instance["highscoreNameText"]);
            Assert.Equal(91000, GameScreen.instance["highscoreText"]);
            Assert.Equal("Bo", GameMain.instance.manager.highscoreName);
            GameScreen.instance.hidePanel();
        }

        [Fact]
        public void SkinCatalogueLoadsAndFilters()
        {
            Future<bool> loaded = NetClient.instance.LoadSkins();
            Future<List<string>> fresh = NetClient.instance.GetSkinNames("new");
            Future<List<string>> featured = NetClient.instance.GetSkinNames("featured");
            Future<List<string>> bad = NetClient.instance.GetSkinNames("cheap");
            Assert.False(loaded.isCompleted); // results arrive on a later frame
            // Only loaded and bad are awaited; the failing filter completes with an exception
            // whose message carries the server's JSON error.
            Pump(() => loaded.isCompleted && bad.isCompleted);
            Assert.True(loaded.value);
            Assert.Equal(new[] { "neon" }, fresh.value);
            Assert.Equal(new[] { "gold" }, featured.value);
            Assert.Contains("\"status\":400", bad.exception.Message);
            Assert.Equal("Solid Gold", SkinNameResolver.instance.GetRealName("gold"));
            Assert.Equal(30, SkinPriceResolver.instance.GetCatPrice("neon"));
            Assert.Equal(2.99f, SkinPriceResolver.instance.GetRealPrice("gold"));
            Assert.Equal("neon", SkinPriceResolver.instance.GetNameFromId("skin.neon"));
            // The skin atlases are filled by LoadSkins, and a stub atlas returns a sprite only for
            // names it lists.
            Assert.NotNull(MySpriteAtlasHolder.instance.skinAtlases["neon"].GetSprite("JHead"));
        }
    }
}
