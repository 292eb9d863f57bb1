using SynoRel.observable;
using FennoBex.UI;
using FennoBex.loader;
using Ads;
using UnityEngine.SceneManagement;

/// <summary>
/// Shown on a loss: watch a rewarded ad to continue the game, or go home.
/// </summary>
public class AdRewardPopup : UIPanelElement
    {
        private static AdRewardPopup _instance;
        public static AdRewardPopup instance { get { return _instance ?? (_instance = new AdRewardPopup()); } }

        ButtonElement watchButton = new ButtonElement();
        ButtonElement skipButton = new ButtonElement();

        private AdRewardPopup() : base()
        {
            Observable.attachSubMap(this, watchButton, "watchButton");
            Observable.attachSubMap(this, skipButton, "skipButton");

            // The game continues only once the ad reports its reward.
            watchButton.setLeftClick(() => {
                RewardedAd.Show(IDMaster.adMobRewardAdUnitId, watched => {
                    if (!watched) return;
                    hidePanel();
                    GameMain.instance.manager.Continue();
                });
            });

            // Goes home as StopPopup does; the lost game's save is already deleted.
            skipButton.setLeftClick(() => {
                var future = LocalResourceLoader.instance.loadSceneAsync("Intermission", LoadSceneMode.Single);
                hidePanel();
                GameScreen.instance.hidePanel();
                LoadingScreen.instance.showPanel();
                LoadingScreen.instance.ShowWhenDoneForReal(future, HomeScreen.instance);
            });
        }
    }
