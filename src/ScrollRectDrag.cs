/*
 * Relays the scroll rect's begin-drag and end-drag pointer events to two UnityEvents;
 * ScrollRectButtonController listens to them to cancel its tween and then snap to a child.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScrollRectDrag : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IEndDragHandler
{
    [HideInInspector]
    public UnityEvent onBeginDrag, onEndDrag;

    /// <summary>
    /// Creates any event that is still null, so AddListener calls made after the component is added
    /// have an event to attach to.
    /// </summary>
    private void Awake()
    {
        if (onBeginDrag == null)
        {
            onBeginDrag = new UnityEvent();
        }

        if (onEndDrag == null)
        {
            onEndDrag = new UnityEvent();
        }
    }

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData data)
    {
        if (onBeginDrag != null)
        {
            onBeginDrag.Invoke();
        }
    }

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData data)
    {
        if (onEndDrag != null)
        {
            onEndDrag.Invoke();
        }
    }
}
