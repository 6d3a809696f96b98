/*
 * Rotates the selection frame of a RectangleScaler by dragging its handle and refits the selected
 * object to the frame on every drag step. A drag start records the grab point, each drag event
 * turns the scaler by the angle from that point to the mouse, and the drag end adds a
 * ColliderArrangment so the object is pushed out of overlaps. ColliderArrangment components are
 * removed at drag start so they don't move the object while it is being turned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class RSRotater : MonoBehaviour
{
	RectangleScaler main;
	[System.NonSerialized]
	public RectTransform rectTransform;
	private RectTransform trunk;
	private RectTransform handle;
	[System.NonSerialized]
	public float handleOffset = 0f;
	private Vector2 oldMouse;
	private float oldMagnitude;
	private bool dragging = false;
	private void Awake()
	{
		main = GetComponentInParent<RectangleScaler>();
		rectTransform = GetComponent<RectTransform>();
		trunk = transform.Find("Trunk").GetComponent<RectTransform>();
		handle = transform.Find("handle").GetComponent<RectTransform>();

		RectangleScaler.addEventTrigger(handle.gameObject,EventTriggerType.BeginDrag,onTouchDown);
		RectangleScaler.addEventTrigger(handle.gameObject,EventTriggerType.Drag,onTouching);
		RectangleScaler.addEventTrigger(handle.gameObject,EventTriggerType.EndDrag,onTouchUp);
	}
	private void Start()
	{
		handleOffset = rectTransform.rect.max.x + rectTransform.localPosition.x - main.scaler.rectTransform.rect.width/2;
	}
	public void resetUI()
	{
		dragging = false;
	}
	public void onTouchDown()
	{
		if (dragging)
			return;
		dragging = true;
		Vector2 mousePos = mouseLocalPosition();
		oldMouse = mousePos;
		oldMagnitude =  mousePos.magnitude;
		if (main.underControl != null)
		{
			ColliderArrangment[] arrs = main.underControl.GetComponents<ColliderArrangment>();
			foreach(ColliderArrangment arr in arrs)
				Destroy(arr);
		}
	}
	public void onTouching()
	{
		if (!dragging)
			return;
		Vector2 mousePos = mouseLocalPosition();

		// oldMouse stays fixed during a drag: it is measured in this object's local space, which
		// turns with the scaler, so after each step the grab point lines up with the mouse again
		// and only the new difference remains.
		Quaternion q = Quaternion.FromToRotation(oldMouse, mousePos);
		float deg = q.eulerAngles.z;

		// eulerAngles.z lies in 0..360; this maps it to -180..180 so a small clockwise step such
		// as 350 becomes -10 instead of a near full turn.
		if (deg >= 180)
			deg = deg-360;

		main.scaler.transform.rotation *= Quaternion.Euler(0,0,deg);


		updateControllable();
		oldMagnitude = mousePos.magnitude;
	}
	public void onTouchUp()
	{
		if (!dragging)
			return;
		dragging = false;
		main.underControl.gameObject.AddComponent<ColliderArrangment>();
	}
	private Vector2 mouseLocalPosition()
	{
		return transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}
	private void updateControllable()
	{
		if (main.underControl != null)
		{
			RectangleScaler.rectTransformScaleByRectTransform(main.underControl.rectTransform,main.scaler.rectTransform,-main.borderSize);
			// Clearing hasChanged keeps RectangleScaler.LateUpdate from refitting the frame to the
			// object it was just fitted to.
			main.underControl.transform.hasChanged = false;
		}
	}
}
