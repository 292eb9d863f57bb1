/*
 * A confirmation popup for leaving the game, created lazily as one shared instance. "Yes" saves
 * the game, unmutes audio, starts loading "Intermission" asynchronously, hides the game screens
 * and shows the loading screen. "No" and the physical back button only close the popup.
 */
using System;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;
using FennoBex.loader;
using UnityEngine.SceneManagement;

public class StopPopup : UIPanelElement
    {
        private static StopPopup _instance;
        public static StopPopup instance { get { return _instance ?? (_instance = new StopPopup()); } }

        ButtonElement yesButton = new ButtonElement();
        ButtonElement noButton = new ButtonElement();

        private StopPopup() : base()
        {
            Observable.attachSubMap(this, yesButton, "yesButton");
            Observable.attachSubMap(this, noButton, "noButton");

            yesButton.setLeftClick(() => {
                GameMain.instance.manager.SaveGame();
                AudioController.instance.Mute(false);
                // The load starts before any panel is hidden. Its future goes to the loading
                // screen together with the home screen.
                var future = LocalResourceLoader.instance.loadSceneAsync("Intermission",LoadSceneMode.Single);
                hidePanel();
                GameOptionScreen.instance.hidePanel();
                GameScreen.instance.hidePanel();
                LoadingScreen.instance.showPanel();
                LoadingScreen.instance.ShowWhenDoneForReal(future,HomeScreen.instance);
            });

            noButton.setLeftClick(() => {
                hidePanel();
            });

            setPhysicalBackCallback(()=>{
                hidePanel();
            });
        }
    }
