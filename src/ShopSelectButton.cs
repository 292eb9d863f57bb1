/*
 * A label button with a highlight panel that starts disabled. A click runs the given callback and
 * then enables the panel, so the panel marks the last button clicked.
 */
using System;
using SynoRel.concurrent;
using SynoRel.observable;
using FennoBex.UI;

public class ShopSelectButton : MutableMap<string, Object>
    {
        ButtonElement selectButton = new ButtonElement();
        public SpriteElement panel = new SpriteElement();

        private const string buttonText = "buttonText";
        public ShopSelectButton(string buttonName, Procedure cb) : base()
        {
            Observable.attachSubMap(this, selectButton);

            selectButton.setLeftClick(() => {
                // With a null callback the click does nothing, and the panel is not enabled
                // either.
                if (cb != null)
                {
                    cb();
                    panel.enabled = true;
                }
            });

            Observable.attachSubMap(selectButton, panel, "darkPanel");

            this[buttonText] = buttonName;

            panel.enabled = false;
        }
    }
