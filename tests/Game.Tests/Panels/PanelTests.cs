/*
 * Drives the menu panels by taking button callbacks out of each panel's key-value map and invoking
 * them, then checks visibility flags, list rows and popup text for the home, highscore, store,
 * skin-preview, purchase-confirmation and generic popups. The constructor resets the game's
 * statics through PlayTest.NewProcess, points the game at a per-test data folder and server file,
 * switches purchase granting off, loads the skin catalogue and runs frames. Dispose clears the
 * grant flags and the skin name, resets StandInHost and deletes the folder. Preview builds on the
 * other helpers: it opens the store, presses a sort button by its label and then a row by its skin
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BrainCloud;
using SynoRel.concurrent;
using SynoRel.observable;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Player;
using Xunit;

/// <summary>
/// The panels as a player presses them: each test invokes the buttons' callbacks from the panel maps.
/// </summary>
public class PanelTests : IDisposable
{
    /// <summary>
    /// A new folder for each instance, since xUnit creates a new class instance for every test; the
    /// "N" format gives 32 hex digits with no dashes.
    /// </summary>
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "panel-tests-" + Guid.NewGuid().ToString("N"));

    public PanelTests()
    {
        // Panel models are static singletons: every test starts with new ones.
        Game.Tests.Play.PlayTest.NewProcess();
        // The variables are set before LoadSkins and Frames run below, so those calls already see
        // this test's folder and server file.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        // TestsDir is resolved from this source file's path, so server.json is found in the source
        // tree and not in the build output.
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(TestsDir(), "Game", "server.json"));
        // Both grant flags start false, so every purchase is refused unless a test turns one on;
        // they are static, which is why Dispose clears them again.
        GameServerStandIn.grantPurchases = false;
        StoreStandIn.grantPurchases = false;
        // The catalogue, as the start loads it.
        NetClient.instance.LoadSkins();
        Frames();
    }

    public void Dispose()
    {
        GameServerStandIn.grantPurchases = false;
        StoreStandIn.grantPurchases = false;
        // The chosen skin is static game state; clearing it keeps a selection made in one test
        // from leaking into the next.
        GameStandard.skinName = string.Empty;
        StandInHost.Reset();
        // The folder may be missing or in use; an IOException is swallowed so cleanup cannot fail
        // the test, but other exception types still propagate.
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    static string TestsDir([CallerFilePath] string file = "")
    {
        // CallerFilePath supplies this source file's path at compile time; two GetDirectoryName
        // calls strip first the file name and then the Panels folder, e.g.
        // tests/Game.Tests/Panels/PanelTests.cs gives tests/Game.Tests.
        return Path.GetDirectoryName(Path.GetDirectoryName(file));
    }

    static void Frames(int n = 3)
    {
        // Each StandInHost.Frame call advances the host one frame, so work started by a press can
        // finish before the assertions run.
        for (int i = 0; i < n; i++) StandInHost.Frame();
    }

    /// <summary>
    /// A button's handler is stored under "&lt;button&gt;.leftClickCallback"; a missing key or a
    /// value of another type throws and fails the test, and the callback is given null.
    /// </summary>
    static void Press(MutableMap<string, object> map, string button)
    {
        ((OnElementCallback)map[button + ".leftClickCallback"])(null);
    }

    static bool Shown(UIPanelElement panel)
    {
        // Throws if the panel has no "enable" entry or if it is not a bool.
        return (bool)panel["enable"];
    }

    static List<Map<string, object>> List(MutableMap<string, object> map, string key)
    {
        // Copies the panel's Seq of row maps into a List so rows can be indexed and queried with
        // LINQ.
        return ((Seq<Map<string, object>>)map[key]).asEnumerable().ToList();
    }

    static List<string> StoreRows()
    {
        // Rows are identified by their displayed name, such as "Neon Night", and not by skin id.
        return List(StoreScreen.instance, "previewPanel.skinList.list").Select(r => (string)r["skinNameText"]).ToList();
    }

    static void PressRow(string realName)
    {
        // Single throws unless exactly one row shows that name, so a missing or duplicated name
        // fails the test here.
        var row = List(StoreScreen.instance, "previewPanel.skinList.list").Single(r => (string)r["skinNameText"] == realName);
        ((OnElementCallback)row["leftClickCallback"])(null);
    }

    /// <summary>Opens the store and the preview of a skin.</summary>
    static void Preview(string sortButton, string realName)
    {
        // Shows the store only when it is hidden, so a second Preview in the same test reuses the
        // open store.
        if (!Shown(StoreScreen.instance)) StoreScreen.instance.showPanel();
        Frames();
        // Sort buttons are found by their label, so this works whatever position the button holds
        // in the list.
        var sort = List(StoreScreen.instance, "sortPanel.rightPanel.list").Single(b => (string)b["buttonText"] == sortButton);
        ((OnElementCallback)sort["leftClickCallback"])(null);
        Frames();
        PressRow(realName);
        Assert.True(Shown(SkinPreviewPopup.instance));
    }

    static bool Owned(string skin)
    {
        // Ownership is checked by skin id, e.g. "gold", against the keys of the owned-skins
        // dictionary.
        return SkinStoreManager.GetOwnedSkins().ContainsKey(skin);
    }

    [Fact]
    public void HomeOpensHighscoresAndStore()
    {
        HomeScreen.instance.showPanel();
        Press(HomeScreen.instance, "highscoreButton");
        Assert.True(Shown(HighscoreScreen.instance));
        // The highscore press shows a progress popup immediately; the popup disappears only after
        // frames have run.
        Assert.True(Shown(InProgressPopup.instance));
        Frames();
        Assert.False(Shown(InProgressPopup.instance));
        var rows = List(HighscoreScreen.instance, "highscoreList.list");
        Assert.Equal(new[] { "Bo", "Di", "Ed", "Cy", "Ada" }, rows.Select(r => (string)r["nameText"]));
        Press(HighscoreScreen.instance, "backButton");
        Assert.False(Shown(HighscoreScreen.instance));

        Press(HomeScreen.instance, "storeButton");
        Assert.True(Shown(StoreScreen.instance));
        Frames();
        // With nothing owned, the default New sort lists exactly one skin.
        Assert.Equal(new[] { "Neon Night" }, StoreRows());
        Press(StoreScreen.instance, "backButton");
        Assert.False(Shown(StoreScreen.instance));
        Assert.True(Shown(HomeScreen.instance));
    }

    [Fact]
    public void StoreListsByNewFeaturedAndPurchased()
    {
        // Both skins are owned before the store opens, so the Purchased sort has two rows to show.
        SkinStoreManager.AddSkin("neon");
        SkinStoreManager.AddSkin("gold");
        StoreScreen.instance.showPanel();
        Frames();
        var sort = List(StoreScreen.instance, "sortPanel.rightPanel.list");
        // The highlighted sort button is the one whose darkPanel.enable is true; Single fails if
        // no button or several buttons are lit.
        Func<string> highlighted = () => (string)sort.Single(b => (bool)b["darkPanel.enable"])["buttonText"];
        Assert.Equal("New", highlighted());
        Assert.Equal(new[] { "Neon Night" }, StoreRows());

        ((OnElementCallback)sort[1]["leftClickCallback"])(null);
        Frames();
        Assert.Equal("Featured", highlighted());
        Assert.Equal(new[] { "Solid Gold" }, StoreRows());

        ((OnElementCallback)sort[2]["leftClickCallback"])(null);
        // No frames run between the Purchased press and these checks, so the owned list must be
        // there at once.
        Assert.Equal("Purchased", highlighted());
        // The names are sorted before comparing, so only the set of rows is checked and not their
        // order.
        Assert.Equal(new[] { "Neon Night", "Solid Gold" }, StoreRows().OrderBy(n => n));
    }

    [Fact]
    public void PreviewOfOwnedSkinSelectsItForThePieces()
    {
        Preview("New", "Neon Night");
        // Neon Night is not owned at this point, so the preview offers Buy.
        Assert.Equal("Buy", SkinPreviewPopup.instance["storeButtons.state"]);
        Press(SkinPreviewPopup.instance, "backButton");

        SkinStoreManager.AddSkin("gold");
        // Cleared so the checks below prove that the select press set the skin.
        GameStandard.skinName = string.Empty;
        Preview("Purchased", "Solid Gold");
        Assert.Equal("Solid Gold", SkinPreviewPopup.instance["skinNameText"]);
        Assert.Equal("Select", SkinPreviewPopup.instance["storeButtons.state"]);
        Press(SkinPreviewPopup.instance, "storeButtons.selectButton");
        Assert.False(Shown(SkinPreviewPopup.instance));
        // Selecting stores the skin id, not its display name, in both the static field and the
        // saved preference.
        Assert.Equal("gold", GameStandard.skinName);
        Assert.Equal("gold", PlayerPrefsManager.GetCurrentSkin());
    }

    /// <summary>
    /// Each refusal runs buy, confirm yes, frames and then the error popup; pressing back there
    /// returns to the preview, so the next call starts from the same state.
    /// </summary>
    void AssertRefused(string buyButton)
    {
        Press(SkinPreviewPopup.instance, "storeButtons." + buyButton);
        Assert.True(Shown(ConfirmPurchasePopup.instance));
        Press(ConfirmPurchasePopup.instance, "yesButton");
        Frames();
        Assert.True(Shown(GenericPopup.instance));
        Assert.Equal("The purchase was not completed.", GenericPopup.instance["messageText"]);
        Assert.False(Owned("gold"));
        Press(GenericPopup.instance, "backButton");
    }

    [Fact]
    public void TokenAndCashPurchasesAreRefusedUnpaid()
    {
        Preview("Featured", "Solid Gold");
        Press(SkinPreviewPopup.instance, "storeButtons.tokenBuyButton");
        Assert.Equal("Solid Gold", ConfirmPurchasePopup.instance["skinNameText"]);
        Assert.Equal("120 tokens", ConfirmPurchasePopup.instance["priceText"]);
        // Pressing no closes the confirmation without buying and leaves the preview open for the
        // next press.
        Press(ConfirmPurchasePopup.instance, "noButton");
        AssertRefused("tokenBuyButton");
        // The store declines the payment.
        AssertRefused("cashBuyButton");
        // The store takes it, but the server refuses the receipt.
        StoreStandIn.grantPurchases = true;
        AssertRefused("cashBuyButton");
        // After three refused attempts the preview still offers Buy.
        Assert.Equal("Buy", SkinPreviewPopup.instance["storeButtons.state"]);
    }

    [Fact]
    public void GrantedPurchasesAddTheSkin()
    {
        // Through the Player's screen: the preview shows the select button only once the skin is owned.
        SceneManager.LoadSceneAsync("Intermission", LoadSceneMode.Single);
        // Half a second of frames lets the Intermission scene load and the home screen appear
        // before any click.
        StandInHost.RunSeconds(0.5f);
        Assert.True(Finger.Click("HomeScreen", "storeButton"));
        Assert.True(Finger.Click("StoreScreen", "previewPanel.skinList.list.0"));
        Assert.Equal("Buy", SkinPreviewPopup.instance["storeButtons.state"]);
        // Finger.Click returns false for a button that is not shown, so Select must be absent
        // while the skin is unowned.
        Assert.False(Finger.Click("SkinPreviewPopup", "storeButtons.selectButton"));
        Assert.Equal("", PlayerPrefsManager.GetCurrentSkin());
        // Turning on the server grant by itself is enough for the token purchase below to succeed.
        GameServerStandIn.grantPurchases = true;
        Assert.True(Finger.Click("SkinPreviewPopup", "storeButtons.tokenBuyButton"));
        Assert.True(Finger.Click("ConfirmPurchasePopup", "yesButton"));
        Frames();
        Assert.True(Owned("neon"));
        // Once the skin is owned, the token buy button is gone and Select is offered instead.
        Assert.False(Finger.Click("SkinPreviewPopup", "storeButtons.tokenBuyButton"));
        Assert.True(Finger.Click("SkinPreviewPopup", "storeButtons.selectButton"));
        Assert.Equal("neon", PlayerPrefsManager.GetCurrentSkin());

        // The earlier test showed that the store grant alone is refused by the server; with both
        // flags on, the cash purchase succeeds.
        StoreStandIn.grantPurchases = true;
        Preview("Featured", "Solid Gold");
        Press(SkinPreviewPopup.instance, "storeButtons.cashBuyButton");
        // The expected price uses the float's own ToString, so it follows the current culture,
        // e.g. "2.99" or "2,99".
        Assert.Equal(2.99f.ToString(), ConfirmPurchasePopup.instance["priceText"]);
        Press(ConfirmPurchasePopup.instance, "yesButton");
        Frames();
        Assert.True(Owned("gold"));
        Assert.False(Shown(GenericPopup.instance));
    }

    [Fact]
    public void GenericPopupsRunTheirCallbacksOnce()
    {
        int back = 0, yes = 0, no = 0;
        GenericPopup.instance.SetMessage("hello", "OK");
        GenericPopup.instance.SetButton(() => back++);
        GenericPopup.instance.showPanel();
        Press(GenericPopup.instance, "backButton");
        Assert.False(Shown(GenericPopup.instance));
        GenericPopup.instance.showPanel();
        Press(GenericPopup.instance, "backButton");
        // SetButton's action ran on the first back press only; the second showing has no callback
        // left, so back stays at 1.
        Assert.Equal(1, back);

        GenericConfirmPopup.instance.SetText("sure?", "Yes", "No");
        GenericConfirmPopup.instance.SetYesClick(() => yes++);
        GenericConfirmPopup.instance.SetNoClick(() => no++);
        GenericConfirmPopup.instance.showPanel();
        Assert.Equal("Yes", GenericConfirmPopup.instance["yesButton.yesText"]);
        Press(GenericConfirmPopup.instance, "yesButton");
        Assert.False(Shown(GenericConfirmPopup.instance));
        // Both callbacks went with that showing.
        GenericConfirmPopup.instance.showPanel();
        Press(GenericConfirmPopup.instance, "noButton");
        Assert.Equal(1, yes);
        // The no press on the second showing runs nothing; no stays at 0 until SetNoClick
        // registers a callback again.
        Assert.Equal(0, no);
        GenericConfirmPopup.instance.SetNoClick(() => no++);
        GenericConfirmPopup.instance.showPanel();
        Press(GenericConfirmPopup.instance, "noButton");
        Assert.Equal(1, no);
    }
}
