/*
 * Shows textures and colors on a RawImage from bound properties. A texture name starting with http
 * is loaded through the web loader, and any other name through the local one. The result is
 * applied only if it is still the latest request. canChangeTexture and canChangeColor decide, when
 * monitoring starts, which of the texture2d and color properties are watched.
 */
using System;
using SynoRel.concurrent;
using FennoBex.loader;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUIRawImageBinder : UGUIBinder {

        public RawImage myRawImage;

        public bool canChangeTexture = true;
        public bool canChangeColor   = true;

        private Action<object> _changeTexture;
        private Action<object> _changeColor;

        /// <summary>
        /// Set only after a load succeeds, so a name whose load failed is requested again the next
        /// time it arrives.
        /// </summary>
        private string lastTextureName = string.Empty;
        private Future<Texture2D> pngFuture;

        private void Awake() {
            // A RawImage set in the inspector wins; otherwise one on the same object is used.
            if(myRawImage.isNull()) {
                myRawImage = GetComponent<RawImage>();
            }
        }

        protected override void monitorProperties () {
            base.monitorProperties ();

            if (canChangeTexture) {
                monitorProperty ("texture2d", _changeTexture ?? (_changeTexture = x => changeTexture ((string)x)));
            }
            if (canChangeColor) {
                monitorProperty ("color", _changeColor ?? (_changeColor = x => changeColor ((Color)x)));
            }
        }

        private void changeTexture(string textureName) {
            if(lastTextureName != textureName) {
                // The prefix test also catches https, so both schemes go to loadWebPNG.
                if(textureName.StartsWith("http")) {
                    pngFuture = LocalResourceLoader.instance.loadWebPNG(textureName);
                }
                else {
                    pngFuture = LocalResourceLoader.instance.loadLocalPNG(textureName);
                }

                // The local copy lets the callback compare its own future with whatever pngFuture
                // holds when it completes.
                var future = pngFuture;
                pngFuture.onComplete(val => {
                    // A load that a later name has replaced is dropped, so it cannot show a stale
                    // texture.
                    if(future != pngFuture) {
                        return;
                    }
                    if(!val.hasException) {
                        // This calls the Texture2D overload, which assigns the texture.
                        changeTexture(val.value);
                        lastTextureName = textureName;
                    }
                    else {
                        Debug.LogError("Cannot Load Texture: " + textureName);
                    }
                });
            }
            else {
                // The name shown already wins over a load still pending for another name.
                pngFuture = null;
            }
        }

        private void changeTexture(Texture2D tex) {
            if(myRawImage.isNotNull()) {
                myRawImage.texture = tex;
            }
            else {
                LogUtil.logError("Raw Image is Null at GameObject: " + gameObject.name, gameObject);
            }
        }

        private void changeColor(Color color) {
            if(myRawImage.isNotNull()) {
                myRawImage.color = color;
            }
            else {
                LogUtil.logError("Raw Image is Null at GameObject: " + gameObject.name, gameObject);
            }
        }

    }
}
