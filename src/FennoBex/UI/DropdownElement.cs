/*
 * Tracks the selected option index of a dropdown element. setOptions and setValue push the option
 * list and index into its properties. The popup's index callback updates currentValue and calls
 * onOptionChange.
 */
using System.Collections.Generic;
using SynoRel.concurrent;

namespace FennoBex.UI
{
    public class DropdownElement : SelectableElement
    {

        public Procedure<int> onOptionChange;

        public DropdownElement() {
            this["popupListIndexCallback"] = new OnElementCallback(
                    (sender, objs) => {
                        var idx = (int) objs[0];
                        // An index equal to currentValue is ignored, so after setValue(2) an
                        // echoed 2 does not call onOptionChange.
                        if(idx != currentValue) {
                            currentValue = idx;
                            if(onOptionChange != null) {
                                onOptionChange(currentValue);
                            }
                        }
                    });
        }

        public int currentValue { get; private set;}

        public void setValue(int index) {
            currentValue = index;
            this["popupListIndex"] = index;
        }

        public void setOptions(List<string> options) {
            this["popupListOptions"] = options;
        }

    }
}
