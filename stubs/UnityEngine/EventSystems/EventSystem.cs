// Stand-in for Unity's EventSystems: UIBehaviour, EventSystem, input modules, event data (no engine here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> live = new List<EventSystem>();

        // Set by the host: whether the pointer is over a UI object.
        public static bool PointerOverUI;

        public static EventSystem current
        {
            get { live.RemoveAll(e => e == null); return live.Count > 0 ? live[0] : null; }
            set { live.Remove(value); if (value != null) live.Insert(0, value); }
        }

        public bool sendNavigationEvents = true;
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Unity sends deselect and select events to the old and new objects here, but this stub
        /// only stores the object.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        /// <summary>
        /// No raycast is made. The answer is just the host-set PointerOverUI flag, for every
        /// pointer.
        /// </summary>
        public bool IsPointerOverGameObject() => PointerOverUI;

        void OnEnable() { if (!live.Contains(this)) live.Add(this); }
        void OnDisable() { live.Remove(this); }
    }

    public abstract class BaseInputModule : UIBehaviour { }
    public abstract class PointerInputModule : BaseInputModule { }
    public class StandaloneInputModule : PointerInputModule { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public Vector2 scrollDelta;
        public InputButton button;
        public int pointerId;
        public int clickCount;
        public GameObject pointerDrag;
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public Camera pressEventCamera;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
}
