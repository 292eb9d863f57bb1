/*
 * Stores a button's submit action and registers a submitCallback that runs it when fired.
 */
using SynoRel.concurrent;

namespace FennoBex.UI
{
    public class ButtonElement : SelectableElement {

        public Procedure submitAction;

        public virtual void setSubmitCallback(Procedure cb) {
            submitAction = cb;
            setCallback("submitCallback", (s, o) => submitAction());
        }

    }
}
