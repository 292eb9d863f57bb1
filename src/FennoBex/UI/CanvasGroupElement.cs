/*
 * Keeps an interactable flag for a canvas group element and mirrors each change into its
 * interactable property.
 */
namespace FennoBex.UI
{
    public class CanvasGroupElement : UIElement
    {
        private bool _interactable = true;
        public bool interactable {
            get { return _interactable; }
            set {
                _interactable = value;
                this["interactable"] = value;
            }
        }
    }
}
