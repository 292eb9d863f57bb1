/*
 * Binder for a UGUI Dropdown. Optional scope properties replace the option list
 * ("popupListOptions") and set the selected index ("popupListIndex"). Changes to the dropdown's
 * value are reported through "popupListIndexCallback". monitorProperties adds the onValueChanged
 * listener along with the scope subscriptions, and unmonitorAllProperties removes it. Start
 * reports the current value once, so the scope begins in sync with the dropdown.
 */
using System;
using System.Collections.Generic;
using SynoRel.utilities;
using FMODUnity;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUIDropdownBinder : UGUISelectableBinder
    {
        public Dropdown myDropdown;

        public bool canChangeOptions;
        public bool canSelectOption;

        private Action<object> _changeOptions;
        private Action<object> _changeSelected;

        protected override void Awake()
        {
            // base.Awake runs first, before the dropdown is looked up on this object.
            base.Awake();
            if (myDropdown.isNull())
            {
                myDropdown = this.GetComponent<Dropdown>();
            }
        }

        protected override void Start()
        {
            base.Start();

            if (myDropdown.isNotNull())
            {
                // Invoked directly rather than through the event, because base.Start has just
                // subscribed and the scope needs the starting index.
                onValueChanged(myDropdown.value);
            }
        }

        /// <summary>
        /// Removing the listener here lets monitorProperties re-add it, after markRestart and
        /// restart or in resetMonitorProperties, without a duplicate.
        /// </summary>
        protected override void unmonitorAllProperties()
        {
            base.unmonitorAllProperties();

            if (myDropdown.isNotNull())
            {
                this.myDropdown.onValueChanged.RemoveListener(this.onValueChanged);
            }
        }

        private void onValueChanged(int val)
        {
            // The callback is looked up on every change. If none exists, the change is ignored.
            OnElementCallback cb = myScope.getCallback("popupListIndexCallback");
            if (cb != null)
            {
                cb.Invoke(this, new object[] {val});
            }
        }

        protected override void monitorProperties()
        {
            base.monitorProperties();
            
            if (canChangeOptions)
            {
                // The value must be a List<string>. Any other type throws InvalidCastException
                // when the scope calls back.
                monitorProperty("popupListOptions", _changeOptions ?? (_changeOptions = (x) => { this.changeOptions((List<string>) x); }));
            }

            if (canSelectOption)
            {
                // Requires a boxed int. A boxed long or other numeric type fails the cast.
                monitorProperty("popupListIndex", _changeSelected ?? (_changeSelected = (x) => { this.changeSelected((int) x); }));
            }

            if (myDropdown.isNotNull())
            {
                this.myDropdown.onValueChanged.AddListener(onValueChanged);
            }
        }

        private void changeOptions(List<string> options)
        {
            if (myDropdown.isNotNull())
            {
                // The list is cleared before adding, so options are replaced, not appended. An
                // empty list leaves the dropdown with no options.
                myDropdown.options.Clear();
                myDropdown.AddOptions(options);
            }
            else
            {
                LogUtil.logError("Dropdown is Null at GameObject: " + gameObject.name, gameObject);
            }
        }

        private void changeSelected(int i)
        {
            if (myDropdown.isNotNull())
            {
                myDropdown.value = i;
            }
            else
            {
                LogUtil.logError("Dropdown is Null at GameObject: " + gameObject.name, gameObject);
            }
        }
    }
}
