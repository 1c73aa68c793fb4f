// Stand-in of the Unity engine for running these scripts headless: UnityEngine.EventSystems (selection and pointer events).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;

        /// <summary>Exists whenever a scene is loaded (it lives outside the scenes).</summary>
        public static EventSystem current { get; internal set; }

        public GameObject currentSelectedGameObject { get { return selected; } }

        /// <summary>
        /// Only stores the object and ignores the pointer argument, while Unity's
        /// SetSelectedGameObject also sends deselect and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer = null) { this.selected = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public InputButton button { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
