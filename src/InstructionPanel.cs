using SynoRel.observable;
using FennoBex.UI;

/// <summary>
/// How to play, shown before the first piece and after a continue; its button starts play.
/// </summary>
public class InstructionPanel : UIPanelElement
    {
        private static InstructionPanel _instance;
        public static InstructionPanel instance { get { return _instance ?? (_instance = new InstructionPanel()); } }

        ButtonElement startButton = new ButtonElement();

        private InstructionPanel() : base()
        {
            Observable.attachSubMap(this, startButton, "startButton");
            startButton.setLeftClick(() => {
                hidePanel();
                GameMain.instance.manager.StartGame();
            });
        }
    }
