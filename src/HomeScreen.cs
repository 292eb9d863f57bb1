using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;
using FennoBex.loader;
using UnityEngine.SceneManagement;

/// <summary>
/// The hub: play (resuming a saved game when there is one), highscores and the skin store.
/// </summary>
public class HomeScreen : UIPanelElement
    {
        private static HomeScreen _instance;
        public static HomeScreen instance { get { return _instance ?? (_instance = new HomeScreen()); } }

        ButtonElement playButton = new ButtonElement();
        ButtonElement highscoreButton = new ButtonElement();
        ButtonElement storeButton = new ButtonElement();

        private HomeScreen() : base()
        {
            Observable.attachSubMap(this, playButton, "playButton");
            Observable.attachSubMap(this, highscoreButton, "highscoreButton");
            Observable.attachSubMap(this, storeButton, "storeButton");

            playButton.setLeftClick(() => {
                // GameManager reads the save in Start, so it is set before the scene loads; the
                // level is static and would carry over from the last game.
                if (StateSaver.SaveExists()) {
                    GameManager.lastGameSave = StateSaver.LoadState();
                } else {
                    GameManager.lastGameSave = null;
                    GameManager.level = 1;
                }
                var future = LocalResourceLoader.instance.loadSceneAsync("Game", LoadSceneMode.Single);
                hidePanel();
                LoadingScreen.instance.showPanel();
                LoadingScreen.instance.ShowWhenDoneForReal(future, GameScreen.instance);
                // The instructions go on top of the game screen; their button starts the game.
                future.onSuccess(scene => InstructionPanel.instance.showPanel());
            });

            highscoreButton.setLeftClick(() => {
                HighscoreScreen.instance.showPanel();
            });

            storeButton.setLeftClick(() => {
                StoreScreen.instance.showPanel();
            });
        }
    }
