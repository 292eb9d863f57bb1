/*
 * Builds the store's skin list. rows is the sequence bound once to the skinList view. Each load
 * clears it and refills it with one button per short name, taken from the server for the New and
 * Featured filters or from the owned skins. A click opens the skin's preview popup.
 */
using System.Collections.Generic;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;

/// <summary>
/// The store's list of skins, one row a skin; a row opens the skin's preview.
/// </summary>
public class StorePreviewPanel : MutableMap<string, object>
    {
        UISequence<ButtonElement> skinList = new UISequence<ButtonElement>();
        MutableSeq<ButtonElement> rows = new MutableSeq<ButtonElement>();

        private const string skinNameText = "skinNameText";

        public StorePreviewPanel() : base()
        {
            Observable.attachSubMap(this, skinList, "skinList");
            skinList.setSequence(rows);
        }

        public void LoadNew()
        {
            LoadFromServer("new");
        }

        public void LoadFeatured()
        {
            LoadFromServer("featured");
        }

        public void LoadOwned()
        {
            ShowSkins(SkinStoreManager.GetOwnedSkins().Keys);
        }

        private void LoadFromServer(string filter)
        {
            // The list is cleared before the request, so the old list is not shown while waiting.
            // ShowSkins clears again, so if two loads overlap, the answer that arrives last is
            // what stays.
            rows.clear();
            InProgressPopup.instance.showPanel();
            Future<List<string>> result = NetClient.instance.GetSkinNames(filter);
            result.onSuccess(names => {
                InProgressPopup.instance.hidePanel();
                ShowSkins(names);
            });
            result.onFailure(ex => {
                InProgressPopup.instance.hidePanel();
                // The rejection's message carries the server's error JSON, which SortJsonErrors
                // turns into a popup.
                NetworkFailureHandlers.SortJsonErrors(ex.Message);
            });
        }

        private void ShowSkins(IEnumerable<string> shortNames)
        {
            rows.clear();
            foreach (string shortName in shortNames) {
                var row = new ButtonElement();
                // The row shows the display name from SkinNameResolver, while the click passes on
                // the short name.
                row[skinNameText] = SkinNameResolver.instance.GetRealName(shortName);
                row.setLeftClick(() => OpenPreview(shortName));
                rows.add(row);
            }
        }

        /// <summary>
        /// The popup offers select only for an owned skin, and the buy buttons otherwise.
        /// </summary>
        private void OpenPreview(string shortName)
        {
            SkinPreviewPopup.instance.LoadSkinPreview(shortName);
            // Ownership is checked at click time, not when the list was built, so a skin bought
            // after loading opens in select state.
            if (SkinStoreManager.GetOwnedSkins().ContainsKey(shortName)) {
                SkinPreviewPopup.instance.SetSelectState();
            } else {
                SkinPreviewPopup.instance.SetBuyState();
            }
            SkinPreviewPopup.instance.showPanel();
        }
    }
