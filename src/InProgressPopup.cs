/// <summary>
/// Shown while a network request runs.
/// </summary>
public class InProgressPopup : UIPanelElement
    {
        private static InProgressPopup _instance;
        public static InProgressPopup instance { get { return _instance ?? (_instance = new InProgressPopup()); } }

        private InProgressPopup() : base()
        {
        }
    }
