// Stand-in for Unity's UI ScrollRect (no engine here): drags and scrolls move the content.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnDrag(PointerEventData eventData) => Move(eventData.delta);
        public void OnEndDrag(PointerEventData eventData) { }
        public void OnScroll(PointerEventData data) => Move(new Vector2(data.scrollDelta.x, -data.scrollDelta.y));

        /// <summary>
        /// Content moves by the raw delta with no bounds, elasticity, inertia or scroll
        /// sensitivity, unlike Unity's ScrollRect.
        /// </summary>
        void Move(Vector2 d)
        {
            if (content == null) return;
            Vector2 p = content.anchoredPosition;
            if (horizontal) p.x += d.x;
            if (vertical) p.y += d.y;
            content.anchoredPosition = p;
        }
    }
}
