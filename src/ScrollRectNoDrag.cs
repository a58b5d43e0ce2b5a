/*
 * Lets a child object pass drag and scroll input up to a ScrollRect, so the view still scrolls
 * when events land here. Start looks up the nearest ScrollRect on this object or its parents only
 * if none was assigned, and every handler forwards the event unchanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#region ScrollRectNoDrag
/// <summary>
/// Forwards drag and scroll events to a parent ScrollRect.
/// </summary>
public class ScrollRectNoDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
	public ScrollRect MainScroll;

	public void Start()
	{
		if (MainScroll == null)
		MainScroll = transform.GetComponentInParent<ScrollRect>();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		MainScroll.OnBeginDrag(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		MainScroll.OnDrag(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		MainScroll.OnEndDrag(eventData);
	}

	public void OnScroll (PointerEventData data)
	{
		MainScroll.OnScroll (data);
	}
}
#endregion
