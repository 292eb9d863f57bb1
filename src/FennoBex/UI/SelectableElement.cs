/*
 * Base for UI elements the user can select. Each set*Callback method stores an action and
 * registers a named callback that runs it. interactable mirrors its flag into a property, and
 * selectElement sets the selectElement property to ask the view to select it.
 */
using SynoRel.concurrent;

namespace FennoBex.UI
{
    public class SelectableElement : UIElement
    {

        public Procedure selectAction;
        public Procedure deselectAction;
        public Procedure cancelAction;

        private bool _interactable = true;
        public bool interactable {
            get { return _interactable; }
            set {
                _interactable = value;
                this["interactable"] = value;
            }
        }

        public virtual void setSelectCallback(Procedure cb) {
            selectAction = cb;
            // The lambda reads selectAction only when it fires, so a later call replaces the
            // action the callback runs.
            setCallback("selectCallback", (s, o) => selectAction());
        }

        public virtual void setDeselectCallback(Procedure cb) {
            deselectAction = cb;
            setCallback("deselectCallback", (s, o) => deselectAction());
        }

        public void selectElement() {
            this["selectElement"] = true;
        }

        public virtual void setCancelCallback(Procedure cb) {
            cancelAction = cb;
            setCallback("cancelCallback", (s, o) => cancelAction());
        }
    }
}
