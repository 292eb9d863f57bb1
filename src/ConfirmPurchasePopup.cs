/*
 * Shows a skin's display name and price and, on yes, buys the skin with tokens through a server
 * script or with cash through Unity IAP. SetCatNamePrice or SetRealNamePrice must run before yes
 * is pressed, since they set the skinName and withTokens that the yes button reads. Both paths
 * show InProgressPopup while the server works. Grant then adds the skin and switches the preview
 * to select, or the failure is reported. The cash path runs through the IStoreListener callbacks:
 * OnInitialized starts the purchase, ProcessPurchase sends the receipt, and OnPurchaseFailed shows
 * the refusal.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;
using LitJson;

/// <summary>
/// Asks to confirm a skin purchase, with tokens or with cash, and makes it on yes. The skin is
/// added only when the server grants it.
/// </summary>
public class ConfirmPurchasePopup : UIPanelElement, IStoreListener
    {
        private static ConfirmPurchasePopup _instance;
        public static ConfirmPurchasePopup instance { get { return _instance ?? (_instance = new ConfirmPurchasePopup()); } }

        ButtonElement yesButton = new ButtonElement();
        ButtonElement noButton = new ButtonElement();

        /// <summary>
        /// Keys in the popup's own map, written by SetNamePrice, for the texts the view shows.
        /// </summary>
        private const string skinNameText = "skinNameText";
        private const string priceText = "priceText";
        private const string refusedMessage = "The purchase was not completed.";

        private string skinName;
        private bool withTokens;

        private ConfirmPurchasePopup() : base()
        {
            Observable.attachSubMap(this, yesButton, "yesButton");
            Observable.attachSubMap(this, noButton, "noButton");

            // The popup is hidden first; the choice between tokens and cash was fixed by the last
            // SetNamePrice call.
            yesButton.setLeftClick(() => {
                hidePanel();
                if (withTokens) BuyWithTokens(); else BuyWithCash();
            });
            noButton.setLeftClick(hidePanel);
            // The device's back key dismisses the popup as no does.
            setPhysicalBackCallback(hidePanel);
        }

        public void SetCatNamePrice(string skinName, int catPrice)
        {
            // For a price of 500 the popup shows "500 tokens".
            SetNamePrice(skinName, catPrice + " tokens", true);
        }

        public void SetRealNamePrice(string skinName, float realPrice)
        {
            // The price text is the float as formatted by the current culture, with no currency
            // sign added.
            SetNamePrice(skinName, realPrice.ToString(), false);
        }

        private void SetNamePrice(string skinName, string price, bool withTokens)
        {
            this.skinName = skinName;
            this.withTokens = withTokens;
            // The display text holds the resolved name, while the field keeps the given name used
            // for product ids and the server call.
            this[skinNameText] = SkinNameResolver.instance.GetRealName(skinName);
            this[priceText] = price;
        }

        /// <summary>
        /// The server takes the tokens; a refusal comes back as error JSON.
        /// </summary>
        private void BuyWithTokens()
        {
            var args = new JsonData();
            args["skinName"] = skinName;
            // A local copy, so the success callback grants the skin chosen here even if skinName
            // changes before the reply arrives.
            string name = skinName;
            InProgressPopup.instance.showPanel();
            Future<string> result = NetClient.instance.RunScript(BCScriptNames.PurchaseSkinWithToken, args.ToJson());
            result.onSuccess(json => {
                InProgressPopup.instance.hidePanel();
                Grant(name);
            });
            result.onFailure(ex => {
                InProgressPopup.instance.hidePanel();
                NetworkFailureHandlers.SortJsonErrors(ex.Message);
            });
        }

        /// <summary>
        /// The store is set up with the product on sale, then asked to sell it.
        /// </summary>
        private void BuyWithCash()
        {
            // The store is initialised with only this one non-consumable product each time; once
            // it is ready it calls OnInitialized.
            UnityPurchasing.Initialize(this, ConfigurationBuilder.Instance(StandardPurchasingModule.Instance())
                .AddProduct(SkinPriceResolver.instance.GetProductId(skinName), ProductType.NonConsumable));
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // The product id is derived from skinName again at this point, so it names whatever
            // skin is current when the store becomes ready.
            controller.InitiatePurchase(SkinPriceResolver.instance.GetProductId(skinName));
        }

        /// <summary>
        /// The store was paid; the server checks the receipt before the skin is granted.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            var receipt = JsonUtility.FromJson<UnityIAPReceiptData>(product.receipt);
            InProgressPopup.instance.showPanel();
            Future<string> result = NetClient.instance.RunScript(BCScriptNames.CustomConfirmGooglePurchase, receipt.payloadData.json);
            result.onSuccess(json => {
                InProgressPopup.instance.hidePanel();
                // The reply is read as data.response holding isOK and productId; the skin to grant
                // comes from the server's productId, not from skinName.
                JsonData answer = JsonMapper.ToObject(json)["data"]["response"];
                var confirm = new BCPurchaseConfirmResult(product, (bool)answer["isOK"], answer["productId"].ToString());
                if (confirm.isOK) Grant(SkinPriceResolver.instance.GetNameFromId(confirm.productId));
                else ShowRefusal();
            });
            result.onFailure(ex => {
                InProgressPopup.instance.hidePanel();
                NetworkFailureHandlers.SortJsonErrors(ex.Message);
            });
            // Complete is returned at once, before the server answers, so the store does not keep
            // the transaction pending.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // The product id and the store's reason go to the log; the player only sees the
            // general refusal message.
            Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
            ShowRefusal();
        }

        /// <summary>
        /// The preview, still open, now offers select for the new skin.
        /// </summary>
        private void Grant(string name)
        {
            SkinStoreManager.AddSkin(name);
            SkinPreviewPopup.instance.SetSelectState();
        }

        private void ShowRefusal()
        {
            GenericPopup.instance.SetMessage(refusedMessage, "OK");
            GenericPopup.instance.showPanel();
        }
    }
