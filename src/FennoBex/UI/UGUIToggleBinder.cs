/*
 * Extends the selectable binder to a Unity Toggle. User changes are sent to the scope's toggle
 * callback with the new state, and when canChangeValue is set, the value property drives isOn.
 * Start reports the starting state once.
 */
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUIToggleBinder : UGUISelectableBinder {

        public Toggle myToggle;
        public bool canChangeValue;

        private System.Action<object> _changeValue;

        protected override void Awake() {
            base.Awake();
            if(myToggle.isNull()) {
                myToggle = GetComponent<Toggle>();
            }
        }

        protected override void Start() {
            base.Start();
            if(myToggle.isNotNull()) {
                onValueChanged(myToggle.isOn);
            }
        }

        protected override void unmonitorAllProperties() {
            base.unmonitorAllProperties();
            if(myToggle.isNotNull()) {
                // Pairs with the AddListener in monitorProperties, so listeners do not stack
                // across monitor passes.
                myToggle.onValueChanged.RemoveListener(onValueChanged);
            }
        }

        private void onValueChanged(bool val) {
            var cb = myScope.getCallback("toggle");
            if(cb != null) {
                cb(this, val);
            }
        }

        protected override void monitorProperties () {
            base.monitorProperties ();
            if(canChangeValue) {
                monitorProperty ("value", _changeValue ?? (_changeValue = x => changeValue ((bool)x)));
            }
            if(myToggle.isNotNull()) {
                myToggle.onValueChanged.AddListener(onValueChanged);
            }
        }

        private void changeValue(bool active) {
            if(myToggle.isNotNull()) {
                // Setting isOn raises onValueChanged when the state changes, so a bound value also
                // goes out through the toggle callback.
                myToggle.isOn = active;
            }
            else {
                LogUtil.logError("Toggle is Null at GameObject: " + gameObject.name, gameObject);
            }
        }
    }
}
