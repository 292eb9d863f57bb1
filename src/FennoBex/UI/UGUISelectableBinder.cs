/*
 * Connects a Unity Selectable to its bound scope in both directions. Select, deselect, cancel and
 * pointer events look up the scope callbacks selectCallback, deselectCallback, cancelCallback and
 * hoverCallback. Each is called with this binder, plus true or false for hover. The first three
 * are the same names SelectableElement registers. The selectElement and interactable properties
 * drive the Selectable back.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUISelectableBinder : UGUIBinder, ISelectHandler, IDeselectHandler, ICancelHandler, IPointerEnterHandler, IPointerExitHandler{

        public Selectable mySelectable;

        /// <summary>
        /// canSelectElement is on by default, while canChangeInteractable and selectOnHover are
        /// off; the first two are read only when monitorProperties runs.
        /// </summary>
        public bool canSelectElement    = true;
        public bool canChangeInteractable;
        public bool selectOnHover;

        private System.Action<object> _selectElement;
        private System.Action<object> _changeInteractable;

        protected virtual void Awake() {
            if(mySelectable.isNull()) {
                mySelectable = GetComponent<Selectable>();
            }
        }

        protected override void monitorProperties() {
            base.monitorProperties();

            // Without a Selectable neither property is watched, so values written to them do
            // nothing here.
            if(canSelectElement && mySelectable.isNotNull()) {
                // The property's value is ignored; any write selects.
                monitorProperty("selectElement", _selectElement ?? (_selectElement = x => selectElement()));
            }

            if(canChangeInteractable && mySelectable.isNotNull()) {
                monitorProperty("interactable", _changeInteractable ?? (_changeInteractable = x => changeInteractable((bool)x)));
            }
        }

        private void changeInteractable(bool interactable) {
            if(mySelectable.isNotNull()) {
                mySelectable.interactable = interactable;
            }
            else {
                LogUtil.logError("Selectable is Null at GameObject: " + gameObject.name, gameObject);
            }
        }

        private void selectElement() {
            if(mySelectable.isNotNull()) {
                mySelectable.Select();
            }
            else {
                LogUtil.logError("Selectable is Null at GameObject: " + gameObject.name, gameObject);
            }
        }

        public void OnSelect(BaseEventData eventData) {
            // A missing callback is skipped, so events with nothing bound are ignored.
            var cb = myScope.getCallback("selectCallback");
            if(cb != null) {
                cb(this);
            }
        }

        public virtual void OnDeselect(BaseEventData eventData) {
            var cb = myScope.getCallback("deselectCallback");
            if(cb != null) {
                cb(this);
            }
        }

        public void OnCancel(BaseEventData eventData) {
            var cb = myScope.getCallback("cancelCallback");
            if(cb != null) {
                cb(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData) {
            // Hover selects only an interactable Selectable, and the hover callback runs either
            // way.
            if(selectOnHover && mySelectable.isNotNull() && mySelectable.interactable) {
                mySelectable.Select();
            }
            
            var cb = myScope.getCallback("hoverCallback");
            if(cb != null) {
                cb(this, true);
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            var cb = myScope.getCallback("hoverCallback");
            if(cb != null) {
                cb(this, false);
            }
        }

    }
}
