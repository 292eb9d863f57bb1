/*
 * A column of sort buttons ("New", "Featured", "Purchased") kept in a sequence that rightPanel
 * displays. Each click first disables every button's highlight panel and then runs its loader on
 * the store preview panel. The clicked ShopSelectButton enables its own panel afterwards, so only
 * that button stays lit.
 */
using SynoRel;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex;
using FennoBex.loader;
using FennoBex.UI;
using BelteRel.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkinSortPanel : MutableMap<string, object>
    {
        UISequence<ShopSelectButton> rightPanel = new UISequence<ShopSelectButton>();
        MutableSeq<ShopSelectButton> buttons = new MutableSeq<ShopSelectButton>();

        public SkinSortPanel() : base()
        {
            Observable.attachSubMap(this, rightPanel, "rightPanel");
            rightPanel.setSequence(buttons);

            AddButton("New", new Procedure(() => {
                StoreScreen.instance.previewPanel.LoadNew();
            }));

            AddButton("Featured", new Procedure(() => {
                StoreScreen.instance.previewPanel.LoadFeatured();
            }));

            AddButton("Purchased", new Procedure(() => {
                StoreScreen.instance.previewPanel.LoadOwned();
            }));
        }

        public void HighLightButton(int index)
        {
            TurnOffPanels();
            // The index follows the order of the AddButton calls: 0 is New, 1 is Featured and 2 is
            // Purchased.
            buttons[index].panel.enabled = true;
        }

        public void AddButton(string buttonText, Procedure cb)
        {
            // TurnOffPanels must run before the callback, because ShopSelectButton enables the
            // clicked panel only after this procedure returns.
            var proc = new Procedure(() => {
                TurnOffPanels();
                cb();
            });

            var button = new ShopSelectButton(buttonText, proc);



            buttons.add(button);
        }

        private void TurnOffPanels()
        {
            buttons.forEach((but)=>{
                but.panel.enabled = false;
            });
        }
    }
