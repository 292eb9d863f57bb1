/*
 * Tracks which mouse buttons are held on a selectable and reports presses, releases and per-frame
 * hold state to scope callbacks. OnPointerDown sets the button's bit in activePointer, invokes the
 * matching UpDown callback with true, and fetches "buttonDownCallback". Update calls that callback
 * every frame while any bit is set. OnPointerUp clears the bit and invokes the same UpDown
 * callback with false.
 */
using System;
using UnityEngine;
using SynoRel.utilities;
using FMODUnity;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUIHoldButtonBinder : UGUISelectableBinder, IPointerDownHandler, IPointerUpHandler
    {
        private Pointer activePointer;
        private OnElementCallback onUpdate;
        
        /// <summary>
        /// Flags let left and right be held together. A value of 3 means both are down.
        /// </summary>
        [Flags]
        private enum Pointer
        {
            None = 0,
            LeftClick = 1,
            RightClick = 1 << 1,
        }
        
        public void OnPointerDown(PointerEventData eventData){
            if (mySelectable.isNotNull() && mySelectable.interactable)
            {
                // Fetched again on every press, replacing the previous one. It stays stored after
                // release and stops being called only because activePointer returns to None.
                onUpdate = myScope.getCallback("buttonDownCallback");
                
                OnElementCallback cb = null;

                //left click
                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    cb = myScope.getCallback("leftClickUpDownCallback");
                    // Other buttons, such as middle, set no bit and trigger no callback.
                    activePointer |= Pointer.LeftClick;
                }

                //right click
                if (eventData.button == PointerEventData.InputButton.Right)
                {
                    cb = myScope.getCallback("rightClickUpDownCallback");
                    activePointer |= Pointer.RightClick;
                }

                if (cb != null)
                {
                    cb.Invoke(this, new object[]{true});
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData){
            // A held button is released even if it stopped being interactable meanwhile.
            if (mySelectable.isNotNull() && (mySelectable.interactable || activePointer > 0))
            {
                OnElementCallback cb = null;

                //left click
                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    cb = myScope.getCallback("leftClickUpDownCallback");
                    // Clearing a bit that is not set changes nothing, so an unmatched release
                    // leaves activePointer as it was.
                    activePointer &= ~Pointer.LeftClick;
                }

                //right click
                if (eventData.button == PointerEventData.InputButton.Right)
                {
                    cb = myScope.getCallback("rightClickUpDownCallback");
                    activePointer &= ~Pointer.RightClick;
                }

                if (cb != null)
                {
                    cb.Invoke(this, new object[]{false});
                }
            }
        }

        void Update(){
            if (activePointer > 0 && onUpdate != null)
            {
                // The arguments are left held, then right held. For example, left alone gives
                // (true, false), and both give (true, true).
                onUpdate(this, new object[]{ (activePointer & Pointer.LeftClick) > 0, (activePointer & Pointer.RightClick) > 0 });
            }
        }
    }
}
