using SynoRel.observable;
using FennoBex.UI;

/// <summary>
/// The skin store: the sort buttons and the list of skins they pick.
/// </summary>
public class StoreScreen : UIPanelElement
    {
        private static StoreScreen _instance;
        public static StoreScreen instance { get { return _instance ?? (_instance = new StoreScreen()); } }

        public StorePreviewPanel previewPanel = new StorePreviewPanel();
        SkinSortPanel sortPanel = new SkinSortPanel();
        ButtonElement backButton = new ButtonElement();

        private StoreScreen() : base()
        {
            Observable.attachSubMap(this, sortPanel, "sortPanel");
            Observable.attachSubMap(this, previewPanel, "previewPanel");
            Observable.attachSubMap(this, backButton, "backButton");

            backButton.setLeftClick(hidePanel);
            setPhysicalBackCallback(hidePanel);

            // Opens on the New skins each time.
            onEnable = (bool b) => {
                if (b) {
                    sortPanel.HighLightButton(0);
                    previewPanel.LoadNew();
                }
            };
        }
    }
