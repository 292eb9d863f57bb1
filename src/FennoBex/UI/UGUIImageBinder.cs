/*
 * Drives a UGUI Image from scope properties: the sprite by atlas name or as a Sprite object, the
 * color and the fill amount. Each group can be switched on or off with its canChange flag. If no
 * Image is assigned, the one on the same object is found in Awake.
 */
using System;

using SynoRel.utilities;

using UnityEngine;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUIImageBinder : UGUIBinder
    {
        public Image myImage;
        
        private Action<object> _changeSpriteByName;
        private Action<object> _changeSprite;
        private Action<object> _changeColor;
        private Action<object> _changeFill;

        public bool canChangeSprite = true;
        public bool canChangeColor = true;
        public bool canChangeFill = true;

        void Awake()
        {
            if (myImage.isNull())
            {
                myImage = this.GetComponent<Image>();
            }
        }

        protected override void monitorProperties()
        {
            base.monitorProperties();

            if (canChangeSprite)
            {
                // Both sprite properties share one flag. Whichever the scope sets last decides the
                // shown sprite.
                monitorProperty("spriteName", _changeSpriteByName ?? (_changeSpriteByName = (x) => { this.changeSpriteByName((string) x); }));
                monitorProperty("sprite", _changeSprite ?? (_changeSprite = (x) => { this.changeSprite((Sprite) x); }));
            }

            if (canChangeColor)
            {
                // Requires a boxed Color. A Color32 or other type fails the cast.
                monitorProperty("color", _changeColor ?? (_changeColor = (x) => { this.changeColor((Color) x); }));
            }

            if (canChangeFill)
            {
                // Requires a boxed float. fillAmount only changes what is drawn when the Image
                // type is Filled.
                monitorProperty("fillPercent", _changeFill ?? (_changeFill = (x) => { this.changeFill((float) x); }));
            }
        }

        private void changeSpriteByName(string spriteName)
        {
            Sprite sprite;
            // Looked up by name in MySpriteAtlasHolder. On a miss, the current sprite stays and an
            // error is logged.
            if (BelteRel.Utilities.MySpriteAtlasHolder.tryGetSprite(spriteName, out sprite))
            {
                this.myImage.sprite = sprite;
            }
            else
            {
                LogUtil.logError("Sprite cannot be found: " + spriteName, null);
            }
        }

        private void changeSprite(Sprite sprite)
        {
            this.myImage.sprite = sprite;
        }

        private void changeColor(Color color)
        {
            this.myImage.color = color;
        }

        private void changeFill(float fill)
        {
            this.myImage.fillAmount = fill;
        }
    }
}
