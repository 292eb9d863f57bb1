using SynoRel.concurrent;
using UnityEngine.SceneManagement;

/// <summary>
/// Shown while a scene loads.
/// </summary>
public class LoadingScreen : UIPanelElement
    {
        private static LoadingScreen _instance;
        public static LoadingScreen instance { get { return _instance ?? (_instance = new LoadingScreen()); } }

        private LoadingScreen() : base()
        {
        }

        /// <summary>
        /// Once the scene has loaded, hides the loading screen and shows the given panel.
        /// </summary>
        public void ShowWhenDoneForReal(FutureWithProgress<Scene> loading, UIPanelElement next)
        {
            loading.onSuccess(scene => {
                hidePanel();
                next.showPanel();
            });
        }
    }
