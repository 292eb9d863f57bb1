// Stands in for UnityEngine.EventSystems: pointer event data and the handler interfaces (no raycasting).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
    }

    /// <summary>
    /// These interfaces are empty here, whereas each Unity interface declares its handler method,
    /// such as OnPointerClick.
    /// </summary>
    public interface IPointerClickHandler { }
    public interface IPointerDownHandler { }
    public interface IPointerUpHandler { }
    public interface IPointerEnterHandler { }
    public interface IPointerExitHandler { }
    public interface ISubmitHandler { }
    public interface ISelectHandler { }
    public interface IDeselectHandler { }
    public interface ICancelHandler { }
}
