/*
 * A singleton pause panel that binds three child elements into its own map under fixed keys. Both
 * the resume button and the device back button go through Resume. The slider, the input
 * sensitivity and the saved preference are kept in step.
 */
using SynoRel.observable;
using FennoBex.UI;

/// <summary>
/// The pause menu: resume, stop, and the touch sensitivity.
/// </summary>
public class GameOptionScreen : UIPanelElement
    {
        private static GameOptionScreen _instance;
        public static GameOptionScreen instance { get { return _instance ?? (_instance = new GameOptionScreen()); } }

        ButtonElement resumeButton = new ButtonElement();
        ButtonElement stopButton = new ButtonElement();
        SliderElement sensitivitySlider = new SliderElement();

        private GameOptionScreen() : base()
        {
            Observable.attachSubMap(this, resumeButton, "resumeButton");
            Observable.attachSubMap(this, stopButton, "stopButton");
            Observable.attachSubMap(this, sensitivitySlider, "sensitivitySlider");

            // The game screen paused on the way in, so resuming toggles the pause back.
            resumeButton.setLeftClick(Resume);
            // The device back button unpauses the game exactly as the resume button does.
            setPhysicalBackCallback(Resume);

            stopButton.setLeftClick(() => {
                StopPopup.instance.showPanel();
            });

            // 0 to 2, as InputManager.ModifySensitivity reads it.
            sensitivitySlider.setMinMax(0f, 2f);
            // Each change is applied to input at once and written to PlayerPrefs.
            sensitivitySlider.onSliderChanged = value => {
                InputManager.ModifySensitivity(value);
                PlayerPrefsManager.SetSensitivity(value);
            };

            // On show (b true) the slider is reset to the stored value; on hide nothing happens.
            onEnable = (bool b) => {
                if (b) sensitivitySlider.setSliderValue(PlayerPrefsManager.GetSensitivity());
            };
        }

        private void Resume()
        {
            GameMain.instance.manager.PauseUnPause();
            hidePanel();
        }
    }
