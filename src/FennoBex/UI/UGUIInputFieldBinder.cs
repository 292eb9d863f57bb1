/*
 * Extends the button binder for a UGUI InputField. The scope's "inputValue" property sets the
 * field's text, and each text change is reported through "inputCallback". If no InputField is
 * assigned, the one on the same object is found in Awake.
 */
using System;
using SynoRel.utilities;
using UnityEngine;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUIInputFieldBinder : UGUIButtonBinder
    {
        public InputField myInputField;

        public bool canChangeValue;

        private Action<object> _handleChangeValue;

        protected override void Awake()
        {
            base.Awake();
            if (myInputField.isNull())
            {
                myInputField = this.GetComponent<InputField>();
            }
        }

        protected override void Start()
        {
            base.Start();

            if (myInputField.isNotNull())
            {
                // The listener is added in Start, after base.Start has found the scope that
                // onValueChanged reads.
                this.myInputField.onValueChanged.AddListener(onValueChanged);
            }
        }

        protected override void monitorProperties()
        {
            base.monitorProperties();
            
            // The value must be a string. Any other type throws InvalidCastException when the
            // scope calls back.
            monitorProperty("inputValue", _handleChangeValue ?? (_handleChangeValue = (x) => { this.handleChangeValue((string) x); }));
        }

        private void handleChangeValue(string value)
        {
            myInputField.text = value;
        }

        private void onValueChanged(string value)
        {
            // The callback is looked up again on each change, so one the scope registers later is
            // still used.
            if (myScope.getCallback("inputCallback") != null)
            {
                myScope.getCallback("inputCallback").Invoke(this, new object[] { value });
            }
        }
    }
}
