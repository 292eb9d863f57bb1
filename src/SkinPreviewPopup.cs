/*
 * A popup that previews one skin and offers to select or buy it; one shared instance is created
 * lazily. LoadSkinPreview fills fourteen sprites from the atlas for a short name, stores that
 * name, and writes the prices and display name into the popup's map. The select, token-buy and
 * cash-buy handlers all read the stored skinName when clicked, so LoadSkinPreview should run
 * before the popup is shown. Until then skinName stays "original". SetBuyState and SetSelectState
 * set the current state of the StateControl that holds the three action buttons.
 */
using SynoRel.concurrent;
using FennoBex.UI;
using UnityEngine;
using SynoRel.observable;
using BelteRel.Utilities;

public class SkinPreviewPopup : UIPanelElement
    {
        private static SkinPreviewPopup _instance;
        /// <summary>
        /// The instance is created on first access and reused afterwards; the private constructor
        /// means no other instance can be made.
        /// </summary>
        public static SkinPreviewPopup instance { get { return _instance ?? (_instance = new SkinPreviewPopup()); } }

        private ButtonElement backButton = new ButtonElement();
        /// <summary>
        /// The select and buy buttons are attached under this state control, not directly under the
        /// popup.
        /// </summary>
        private StateControl<StoreState> state = new StateControl<StoreState>();
        private ButtonElement selectButton = new ButtonElement();
        private ButtonElement tokenBuyButton  = new ButtonElement();
        private ButtonElement cashBuyButton  = new ButtonElement();

        private const string priceTag = "priceText";
        private const string skinNameText = "skinNameText";

        /// <summary>
        /// Used by the click handlers if LoadSkinPreview has not run yet.
        /// </summary>
        private string skinName = "original";

        /// <summary>
        /// Piece sprites; each one is attached under a key equal to its field name and takes the
        /// atlas sprite of the same name.
        /// </summary>
        private SpriteElement I = new SpriteElement();
        private SpriteElement J = new SpriteElement();
        private SpriteElement L = new SpriteElement();
        private SpriteElement O = new SpriteElement();
        private SpriteElement S = new SpriteElement();
        private SpriteElement Z = new SpriteElement();
        private SpriteElement T = new SpriteElement();

        private SpriteElement IHead = new SpriteElement();
        private SpriteElement JHead = new SpriteElement();
        private SpriteElement LHead = new SpriteElement();
        private SpriteElement OHead = new SpriteElement();
        private SpriteElement SHead = new SpriteElement();
        private SpriteElement ZHead = new SpriteElement();
        private SpriteElement THead = new SpriteElement();

        private SkinPreviewPopup() : base()
        {
            Observable.attachSubMap(this, state,"storeButtons");
            Observable.attachSubMap(state, selectButton, "selectButton");
            Observable.attachSubMap(state, tokenBuyButton, "tokenBuyButton");
            Observable.attachSubMap(state, cashBuyButton, "cashBuyButton");


            selectButton.setLeftClick(() => {
                // Saves the currently previewed skin as the chosen one before closing.
                PlayerPrefsManager.SetCurrentSkin(skinName);
                hidePanel();
            });

            SetTokenBuyButton();
            SetCashBuyButton();

            Observable.attachSubMap(this, backButton, "backButton");

            backButton.setLeftClick(() => {
                hidePanel();
            });


            Observable.attachSubMap(this, I,"I");
            Observable.attachSubMap(this, J,"J");
            Observable.attachSubMap(this, L,"L");
            Observable.attachSubMap(this, O,"O");
            Observable.attachSubMap(this, S,"S");
            Observable.attachSubMap(this, Z,"Z");
            Observable.attachSubMap(this, T,"T");

            Observable.attachSubMap(this, IHead,"IHead");
            Observable.attachSubMap(this, JHead,"JHead");
            Observable.attachSubMap(this, LHead,"LHead");
            Observable.attachSubMap(this, OHead,"OHead");
            Observable.attachSubMap(this, SHead,"SHead");
            Observable.attachSubMap(this, ZHead,"ZHead");
            Observable.attachSubMap(this, THead,"THead");
        }

        private void SetTokenBuyButton()
        {
            tokenBuyButton.setLeftClick(() => {
                // The price is fetched again at click time rather than read back from the price
                // text set in LoadSkinPreview.
                ConfirmPurchasePopup.instance.SetCatNamePrice(skinName, SkinPriceResolver.instance.GetCatPrice(skinName));
                ConfirmPurchasePopup.instance.showPanel();
            });
        }

        private void SetCashBuyButton()
        {
            cashBuyButton.setLeftClick(() => {
                Debug.Log("Cash buy");
                // This follows the same flow as the token button, but uses the real price and
                // SetRealNamePrice.
                ConfirmPurchasePopup.instance.SetRealNamePrice(skinName, SkinPriceResolver.instance.GetRealPrice(skinName));
                ConfirmPurchasePopup.instance.showPanel();
            });       
        }

        public void SetBuyState()
        {
            state.currentState = StoreState.Buy;
        }

        public void SetSelectState()
        {
            state.currentState = StoreState.Select;
        }

        public void LoadSkinPreview(string shortName)
        {
            // The atlas is looked up afresh for each of the fourteen sprites. Sprite names in the
            // atlas match the field names, for example "I" and "IHead".
            I.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("I"));
            J.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("J"));
            L.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("L"));
            O.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("O"));
            S.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("S"));
            Z.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("Z"));
            T.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("T"));
            IHead.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("IHead"));
            JHead.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("JHead"));
            LHead.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("LHead"));
            OHead.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("OHead"));
            SHead.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("SHead"));
            ZHead.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("ZHead"));
            THead.setSprite(MySpriteAtlasHolder.instance.skinAtlases[shortName].GetSprite("THead"));

            // The name is stored only after every sprite is set. If a lookup throws, the click
            // handlers keep the previous skin's name.
            this.skinName = shortName;

            // Both prices become text through ToString and are stored under "priceText" in each
            // buy button's own map.
            tokenBuyButton[priceTag] = SkinPriceResolver.instance.GetCatPrice(skinName).ToString();
            cashBuyButton[priceTag] = SkinPriceResolver.instance.GetRealPrice(skinName).ToString();
            // The shown name comes from the name resolver, not from the short name itself.
            this[skinNameText] = SkinNameResolver.instance.GetRealName(skinName).ToString();
        }
    }
