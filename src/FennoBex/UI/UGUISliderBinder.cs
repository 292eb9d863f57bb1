/*
 * Extends the selectable binder to a Unity Slider. User changes go out through the scope's
 * sliderCallback, the same name SliderElement registers. The min, max and value properties come in
 * when canChangeMinMax and canChangeCurrent are set. Start reports the slider's starting value
 * once, so a listener on sliderCallback sees it.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUISliderBinder : UGUISelectableBinder {

        public Slider mySlider;

        /// <summary>
        /// Both flags are off by default, leaving the slider one-way, from view to element.
        /// </summary>
        public bool canChangeMinMax;
        public bool canChangeCurrent;

        private System.Action<object> _changeMinValue;
        private System.Action<object> _changeMaxValue;
        private System.Action<object> _changeCurrentValue;

        protected override void Awake() {
            base.Awake();
            if(mySlider.isNull()) {
                mySlider = GetComponent<Slider>();
            }
        }

        protected override void Start() {
            base.Start();
            if(mySlider.isNotNull()) {
                onValueChanged(mySlider.value);
            }
        }

        protected override void unmonitorAllProperties() {
            base.unmonitorAllProperties();
            if(mySlider.isNotNull()) {
                // Removing here pairs with the AddListener in monitorProperties, so repeated
                // monitor passes after restarts do not stack listeners.
                mySlider.onValueChanged.RemoveListener(onValueChanged);
            }
        }

        private void onValueChanged(float val) {
            var cb = myScope.getCallback("sliderCallback");
            if(cb != null) {
                cb(this, val);
            }
        }

        protected override void monitorProperties () {
            base.monitorProperties ();
            if(canChangeMinMax) {
                // Min and max are watched as a pair under one flag.
                monitorProperty ("min", _changeMinValue ?? (_changeMinValue = x => changeMinValue ((float)x)));
                monitorProperty ("max", _changeMaxValue ?? (_changeMaxValue = x => changeMaxValue ((float)x)));
            }
            if(canChangeCurrent) {
                monitorProperty ("value", _changeCurrentValue ?? (_changeCurrentValue = x => changeCurrentValue ((float)x)));
            }
            if(mySlider.isNotNull()) {
                mySlider.onValueChanged.AddListener(onValueChanged);
            }
        }

        private void changeMaxValue(float f) {
            if(mySlider.isNotNull()) {
                mySlider.maxValue = f;
            }
            else {
                LogUtil.logError("Slider is Null at GameObject: " + gameObject.name, gameObject);
            }
        }

        private void changeMinValue(float f) {
            if(mySlider.isNotNull()) {
                mySlider.minValue = f;
            }
            else {
                LogUtil.logError("Slider is Null at GameObject: " + gameObject.name, gameObject);
            }
        }

        private void changeCurrentValue(float f) {
            if(mySlider.isNotNull()) {
                // Setting Slider.value raises onValueChanged when the value changes, so a bound
                // value comes back through sliderCallback and reaches onSliderChanged too.
                mySlider.value = f;
            }
            else {
                LogUtil.logError("Slider is Null at GameObject: " + gameObject.name, gameObject);
            }
        }

    }

}
