/*
 * Tracks a slider element's value. The setters write the min, max and value properties, and
 * sliderCallback reports values back into currentValue and onSliderChanged. The constructor starts
 * at a range of 0 to 1 and a value of 0.
 */
using System;
using SynoRel;

namespace FennoBex.UI
{
    public class SliderElement : SelectableElement {

        public Action<float> onSliderChanged;

        public SliderElement() {
            setCallback("sliderCallback",
                    (sender, objs) => {
                        var value = (float)objs[0];
                        // Any nonzero difference passes this test: 0.5 after 0.5 is dropped, while
                        // 0.6 is passed on.
                        if(Math.Abs(value - currentValue) > Single.Epsilon) {
                            currentValue = value;
                            if(onSliderChanged != null) {
                                onSliderChanged(currentValue);
                            }
                        }
                    });

            setMinMax(0f, 1f);
            setSliderValue(0f);
        }

        public float currentValue { get; private set;}

        public void setMinMax(float min, float max) {
            this["min"] = min;
            this["max"] = max;
        }

        public void setSliderValue(float value) {
            this["value"] = value;
        }

    }
}
