/*
 * Forwards UI submit and pointer clicks to named scope callbacks, invoked with no arguments, and
 * can play an FMOD one-shot for the event named in onSubmitSoundEvent. Clicks are handled only
 * when the selectable exists and is interactable. A left click maps to leftClickCallback or
 * doubleClickCallback by click count, and a right click maps to rightClickCallback.
 */
using UnityEngine;
using SynoRel.utilities;
using FMODUnity;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUIButtonBinder : UGUISelectableBinder, IPointerClickHandler, ISubmitHandler
    {
        public bool selectOnLeftClick;

        public string onSubmitSoundEvent;

        public void OnSubmit(BaseEventData eventData)
        {
            // Unlike clicks, submit is not gated on the selectable being interactable.
            OnElementCallback cb = myScope.getCallback("submitCallback");
            if (cb != null)
            {
                cb.Invoke(this, new object[]{});
            }

            if (!string.IsNullOrEmpty(onSubmitSoundEvent))
            {
                RuntimeManager.PlayOneShot(onSubmitSoundEvent);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (mySelectable.isNotNull() && mySelectable.interactable)
            {
                OnElementCallback cb = null;

                //left click
                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    //single click
                    if (eventData.clickCount == 1)
                    {
                        cb = myScope.getCallback("leftClickCallback");
                    }

                    //double click
                    if (eventData.clickCount == 2)
                    {
                        // A click count of 3 or more matches neither branch, so no callback runs,
                        // but selection and sound below still happen.
                        cb = myScope.getCallback("doubleClickCallback");
                    }

                    if (selectOnLeftClick && mySelectable.isNotNull())
                    {
                        mySelectable.Select();
                    }

                    // The sound plays for any left click, even when no callback was found. Right
                    // clicks play no sound.
                    if (!string.IsNullOrEmpty(onSubmitSoundEvent))
                    {
                        RuntimeManager.PlayOneShot(onSubmitSoundEvent);
                    }
                }

                //right click
                if (eventData.button == PointerEventData.InputButton.Right)
                {
                    cb = myScope.getCallback("rightClickCallback");
                }

                // cb is still null for middle clicks or when the scope has no matching callback.
                if (cb != null)
                {
                    cb.Invoke(this, new object[]{});
                }
            }
        }
    }
}
