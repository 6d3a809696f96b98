/*
 * Moves and resizes the selected object by dragging the selection frame of a RectangleScaler. A
 * press records the mouse position and classifies it on each axis as near the low edge, the high
 * edge or the middle, using the border width; each drag event then moves the frame by the mouse
 * delta or grows and shrinks the touched edges, and fits the selected object inside the frame.
 * ColliderArrangment components are removed while dragging and one is added on release, so the
 * object is pushed clear of overlaps afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RSScaler : MonoBehaviour
{
	private enum TouchSide{Top = 0, Middle = 1, Bottom = 2};
	private RectangleScaler main;
	[System.NonSerialized]
	public RectTransform rectTransform;
	private Vector2 oldMousePosition;
	private TouchSide horizontalTouchSide;
	private TouchSide verticalTouchSide;
	private bool dragging = false;
	private void Awake()
	{
		main = GetComponentInParent<RectangleScaler>();
		rectTransform = GetComponent<RectTransform>();

		// A press arrives as InitializePotentialDrag before BeginDrag, so the touch side is set
		// before the first onTouching; BeginDrag and Drag both move or resize.
		RectangleScaler.addEventTrigger(gameObject,EventTriggerType.InitializePotentialDrag,onTouchDown);
		RectangleScaler.addEventTrigger(gameObject,EventTriggerType.BeginDrag,onTouching);
		RectangleScaler.addEventTrigger(gameObject,EventTriggerType.Drag,onTouching);
		RectangleScaler.addEventTrigger(gameObject,EventTriggerType.EndDrag,onTouchUp);
	}
	public void resetUI()
	{
		dragging = false;
		if (main.underControl != null)
			GetComponent<Image>().sprite = main.underControl.scalable ? main.scalableSprite : main.unScaleableSprite;
	}
	private void onTouchDown()
	{
		if (dragging)
			return;
		dragging = true;
		// The drag reference is taken in the RectangleScaler's space, the parent space of this
		// frame, while the touch side needs the position in the frame's own rect space.
		Vector2 oldMousePosition = mouseLocalPosition(main.transform);
		Vector2 mousePosition = mouseLocalPosition(transform);
		this.oldMousePosition = oldMousePosition;
		horizontalTouchSide = getTouchSide(mousePosition.x-rectTransform.rect.min.x, main.borderSize, rectTransform.rect.width);
		verticalTouchSide = getTouchSide(mousePosition.y-rectTransform.rect.min.y, main.borderSize, rectTransform.rect.height);
		if (main.underControl != null)
		{
			ColliderArrangment[] arrs = main.underControl.GetComponents<ColliderArrangment>();
			foreach(ColliderArrangment arr in arrs)
				Destroy(arr);
		}
	}
	//touchStay
	private void onTouching()
	{
		if (!dragging)
			return;
		Vector2 mousePosition = mouseLocalPosition(main.transform);

		// The mouse delta is turned into the frame's own axes for resizing: with the frame at 90
		// degrees, a delta of (0,1) becomes (1,0) and widens it.
		Vector2 mouseDistance = Quaternion.Euler(0,0,-transform.localRotation.eulerAngles.z) * (mousePosition-oldMousePosition);

		// An unscalable object, or a press in the middle on both axes, moves the frame; otherwise
		// each axis resizes on its own, so a corner press changes width and height together.
		if (!main.underControl.scalable || (horizontalTouchSide == TouchSide.Middle && verticalTouchSide == TouchSide.Middle))
		{
			drag(mousePosition-oldMousePosition);
		}
		else
		{
			// On the horizontal axis Top stands for the right edge and Bottom for the left, as
			// getTouchSide only compares against the rect's low and high ends.
			if (horizontalTouchSide == TouchSide.Top)
				resizeRight(mouseDistance.x);
			else if (horizontalTouchSide == TouchSide.Bottom)
				resizeLeft(mouseDistance.x);
			if (verticalTouchSide == TouchSide.Top)
				resizeTop(mouseDistance.y);
			else if (verticalTouchSide == TouchSide.Bottom)
				resizeBottom(mouseDistance.y);
		}
		updateControllable();

		oldMousePosition = mousePosition;
	}
	private void updateControllable()
	{
		if (main.underControl != null)
		{
			//size
			RectangleScaler.rectTransformScaleByRectTransform(main.underControl.rectTransform,main.scaler.rectTransform,-main.borderSize);
			main.underControl.transform.hasChanged = false;
		}
	}
	private void onTouchUp()
	{
		//touchUp
		if (!dragging)
			return;
		dragging = false;
		main.underControl.gameObject.AddComponent<ColliderArrangment>();
	}
	private TouchSide getTouchSide(float localPosition, float border,float size)
	{
		// Distances count from the rect's low edge: with width 100 and border 10, 5 gives Bottom,
		// 95 gives Top and 50 gives Middle; when the two bands overlap on a narrow rect, Bottom
		// wins because it is tested first.
		if (localPosition <= border)
		{
			return TouchSide.Bottom;
		}
		else if (localPosition >= size - border)
			return TouchSide.Top;
		else
			return TouchSide.Middle;
	}
	private void drag(Vector3 distance)
	{
		// The delta is in the parent's space, so adding it to localPosition makes the frame follow
		// the mouse directly.
		transform.localPosition += distance;
	}
	private void resizeTop(float size)
	{
		//reset position
		if (!main.underControl.scalable)
			return;
		Vector3 beforePoint = rectTransform.TransformPoint(rectTransform.rect.min);
		// Height never drops below two borders plus minimumSize: with border 10 and minimum 20, a
		// height of 50 shrunk by 30 stops at 40.
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(main.borderSize*2 + main.minimumSize, rectTransform.rect.height + size));

		Vector3 afterPoint = rectTransform.TransformPoint(rectTransform.rect.min);
		// The frame is shifted back by how far its bottom-left corner moved, so the bottom edge
		// stays put and only the top edge follows the mouse.
		rectTransform.position = rectTransform.position + beforePoint - afterPoint;
	}
	private void resizeBottom(float size)
	{
		//reset position
		if (!main.underControl.scalable)
			return;
		Vector3 beforePoint = rectTransform.TransformPoint(rectTransform.rect.max);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(main.borderSize*2 + main.minimumSize, rectTransform.rect.height - size));

		Vector3 afterPoint = rectTransform.TransformPoint(rectTransform.rect.max);
		rectTransform.position = rectTransform.position + beforePoint - afterPoint;
	}
	private void resizeRight(float size)
	{
		//reset position
		if (!main.underControl.scalable)
			return;
		Vector3 beforePoint = rectTransform.TransformPoint(rectTransform.rect.max);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(main.borderSize*2 + main.minimumSize, rectTransform.rect.width + size));

		Vector3 afterPoint = rectTransform.TransformPoint(rectTransform.rect.max);
		// Here the shift is added in the direction the corner moved: with a centred pivot,
		// widening by 10 moves the right edge 5, the shift adds 5 more, and the left edge stays
		// where it was.
		rectTransform.position = rectTransform.position + afterPoint - beforePoint;
	}
	private void resizeLeft(float size)
	{
		//reset position
		if (!main.underControl.scalable)
			return;
		Vector3 beforePoint = rectTransform.TransformPoint(rectTransform.rect.min);
		// The mouse delta is subtracted, so dragging left with a negative x widens the frame
		// toward the left.
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(main.borderSize*2 + main.minimumSize, rectTransform.rect.width - size));

		Vector3 afterPoint = rectTransform.TransformPoint( rectTransform.rect.min);
		rectTransform.position = rectTransform.position + afterPoint - beforePoint ;
	}
	private Vector2 mouseLocalPosition(Transform origin)
	{
		return origin.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}
}
