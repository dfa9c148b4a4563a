// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    /// <summary>The host dispatches pointer events itself and tells this what the pointer is over.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>Stand-in only: the UI object under the pointer, or null.</summary>
        public GameObject pointerOver { get; set; }

        public bool IsPointerOverGameObject() => pointerOver != null;

        private void Awake()
        {
            current = this;
        }
    }
}
