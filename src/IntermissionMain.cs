using FennoBex;
using UnityEngine;
using BelteRel.Utilities;

/// <summary>
/// Start component of the Intermission scene. Loads the UI and the skins once; the UI root outlives
/// scene loads, so a return from a game finds everything in place.
/// </summary>
public class IntermissionMain : MonoBehaviour {
  static bool loaded;

  void Start () {
    if (loaded) {
      return;
    }
    loaded = true;
    var ui = UIController.instance;
    ui.loadRoot ("UI/UIRoot");
    UIPanelElement[] panels = { GameScreen.instance, HighscoreScreen.instance, GenericPopup.instance,
      GenericConfirmPopup.instance, StopPopup.instance, SkinPreviewPopup.instance, HomeScreen.instance,
      LoadingScreen.instance, InstructionPanel.instance, GameOptionScreen.instance, AdRewardPopup.instance,
      InProgressPopup.instance, StoreScreen.instance, ConfirmPurchasePopup.instance };
    foreach (var panel in panels) {
      string name = panel.GetType ().Name;
      ui.loadPanel ("UI/" + name);
      ui.attachUI (name, panel);
    }
    NetClient.instance.LoadSkins ().onSuccess (ok => {
      // Pieces read the skin from GameStandard; an unknown name would throw in TetReskinner.
      string skin = PlayerPrefsManager.GetCurrentSkin ();
      if (!string.IsNullOrEmpty (skin) && MySpriteAtlasHolder.instance.skinAtlases.ContainsKey (skin)) {
        GameStandard.skinName = skin;
      }
    });
    HomeScreen.instance.showPanel ();
  }
}
