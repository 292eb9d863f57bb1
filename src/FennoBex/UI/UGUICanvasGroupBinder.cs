/*
 * Adds an "interactable" scope property that drives a CanvasGroup. If none is assigned in the
 * inspector, the CanvasGroup on the same object is used.
 */
using System;

using SynoRel.utilities;

using UnityEngine;

namespace FennoBex.UI
{
    public class UGUICanvasGroupBinder : UGUIBinder
    {
        public CanvasGroup myGroup;
        
        private Action<object> _changeInteractable;

        /// <summary>
        /// Awake runs before Start, so myGroup is resolved before monitorProperties subscribes.
        /// </summary>
        void Awake()
        {
            if (myGroup.isNull())
            {
                myGroup = this.GetComponent<CanvasGroup>();
            }
        }

        protected override void monitorProperties()
        {
            base.monitorProperties();

            // The value is cast to bool, so a value of any other type throws when the scope calls
            // back.
            monitorProperty("interactable", _changeInteractable ?? (_changeInteractable = (x) => { this.changeInteractable((bool) x); }));
        }

        private void changeInteractable(bool interactable)
        {
            if (myGroup.isNotNull())
            {
                myGroup.interactable = interactable;
                // blocksRaycasts follows interactable, so a non-interactable group also stops
                // receiving raycasts.
                myGroup.blocksRaycasts = interactable;
            }
            else
            {
                LogUtil.logError("CanvasGroup is Null at GameObject: " + gameObject.name, gameObject);
            }
        }
    }
}
