/*
 * Keeps one selected RectTransform among registered objects and draws a selection frame around it
 * with move, resize, rotate and delete controls. At Awake it adds RSScaler to the Scaler child and
 * RSRotater below it; they edit the frame and copy its size back onto the selected object, while
 * LateUpdate refits the frame whenever the object's transform changes from elsewhere. A press and
 * release on the same registered object selects it, and on empty space clears the selection. The
 * static helpers fit one RectTransform onto another and attach event callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class RectangleScaler : MonoBehaviour
{
	public float borderSize;
	public float minimumSize;

	[System.NonSerialized]
	public RectTransform rectTransform;
	[System.NonSerialized]
	public RSScaler scaler;
	[System.NonSerialized]
	public RSRotater rotater;

	public Sprite scalableSprite;
	public Sprite unScaleableSprite;

	public RSRegister underControl;
	public List<RSRegister> underControllables = new List<RSRegister>();
	private Button dustbin;
	private RSRegister _controllable;
	private RectTransform canvas;
	private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		dustbin = transform.Find("Dustbin").GetComponent<Button>();
		// The gizmo components are added here and find this component in their own Awake;
		// RSRotater.Start reads scaler, which is assigned before any Start runs.
		scaler = transform.Find("Scaler").gameObject.AddComponent<RSScaler>();
		rotater = scaler.transform.Find("Rotater").gameObject.AddComponent<RSRotater>();

		addEventTrigger(gameObject,EventTriggerType.PointerDown,onTouchDown);
		addEventTrigger(gameObject,EventTriggerType.PointerUp,onTouchUp);
	}
	private void Start()
	{
		setUnderControl(underControl);
	}
	private void LateUpdate()
	{
		// The gizmos clear hasChanged after fitting the object, so this refits the frame only
		// after a change made elsewhere, such as a ColliderArrangment push.
		if (underControl != null && underControl.transform.hasChanged)
		{
			rectTransformOverlapRectTransform(scaler.rectTransform,underControl.rectTransform,borderSize);
			underControl.transform.hasChanged = false;
		}
	}
	//공통
	void onTouchDown()
	{
		//아이템을 숨긴다.

		FindObjectOfType<ItemPane>().hide();

		Vector2 mousePos = mouseLocalPosition(transform);
		// The mouse goes into local space as a Vector2, dropping depth, and back to world space,
		// giving a point on this object's plane; the first registered object containing it, in
		// list order, is kept for the release.
		_controllable = getOverlapPoint(transform.TransformPoint(mousePos),underControllables);
	}
	void onTouchUp()
	{
		//Undercontrol을 클릭했는지? : 다음으로 넘어감 아니면 이전으로 되돌림.
		Vector2 mousePos =  mouseLocalPosition(transform);
		var entrant = getOverlapPoint(transform.TransformPoint(mousePos),underControllables);
		// Selection changes only when press and release hit the same object; pressing one object
		// and releasing on another leaves it unchanged, and both on empty space clears it.
		if (entrant == _controllable)
		{
			if (entrant == null)
			{
				setUnderControl(null);
			}
			else
				setUnderControl(entrant);
		}
	}
	public void setUnderControl(RSRegister controllable)
	{
		//UIController관련
		underControl = controllable;

		//UI 자체 관련
		if (underControl == null)
		{
			scaler.gameObject.SetActive(false);
			dustbin.gameObject.SetActive(false);
		}
		else
		{
			scaler.gameObject.SetActive(true);
			scaler.resetUI();
			rotater.resetUI();
			rectTransformOverlapRectTransform(scaler.rectTransform,underControl.rectTransform,borderSize);

			// The delete button shows only for objects marked deletable.
			dustbin.gameObject.SetActive(underControl.deletable);
		}
	}
	public void updateUnderControl()
	{
		if (underControl == null)
			return;
	}
	public void deleteSelectedObject()
	{
		if (underControl != null)
		if (underControl.deletable)
		{
			// Removing from the list first keeps later hit tests from reaching the destroyed
			// object.
			underControllables.Remove(underControl);
			Destroy(underControl.gameObject);
			setUnderControl(null);
		}
	}
	//underRectangle를 overRectangle보다 borderSize만큼 더 크게 한다.
	//rectTransform 설정.
	public static void rectTransformOverlapRectTransform(RectTransform follower, RectTransform target, float border)
	{
		// Size is set in follower units: a target 100 wide at world scale 2, a follower at scale 1
		// and border 10 give 2*100/1 + 20 = 220.
		follower.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,target.lossyScale.x*target.rect.width / follower.lossyScale.x + border*2);
		follower.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,target.lossyScale.y*target.rect.height / follower.lossyScale.y + border*2);
		follower.rotation = target.rotation;

		//중점
		Vector3 followerMid = follower.TransformPoint(follower.rect.center);
		Vector3 underMid = target.TransformPoint(target.rect.center) ;

		// The follower's rect centre is moved onto the target's centre while its pivot-to-centre
		// offset is kept, so any pivot works.
		follower.position = underMid - (followerMid-follower.position);
	}
	//rectTransform을 옮겨가면서 rectRransform을 비슷하게 따라갈라한다.
	public static void rectTransformScaleByRectTransform(RectTransform follower, RectTransform target, float border)
	{
		// Unlike the method above this changes localScale, not size, and scales the border by the
		// ratio of the target's world and local scale. Callers pass a negative border, so the
		// object ends up the frame's size minus a border per side: a frame 220 wide at ratio 1
		// with border -10 gives 200, and an object 100 wide in world units doubles its
		// localScale.x.
		Vector2 delta = new Vector2((target.lossyScale.x*target.rect.width+ border*2*(target.lossyScale.x/target.localScale.x))/(follower.lossyScale.x*follower.rect.width),
									(target.lossyScale.y*target.rect.height+ border*2*(target.lossyScale.y/target.localScale.y))/(follower.lossyScale.y*follower.rect.height));
		follower.localScale = new Vector3(follower.localScale.x*delta.x, follower.localScale.y*delta.y, 1);
		follower.rotation = target.rotation;
		//reset position
		Vector3 followerMid = follower.TransformPoint(follower.rect.center);
		Vector3 targetMid = target.TransformPoint(target.rect.center) ;

		follower.position = targetMid - (followerMid-follower.position);
	}
	public static void addEventTrigger(GameObject obj, EventTriggerType type, UnityEngine.Events.UnityAction call)
	{
		EventTrigger trigger = obj.GetComponent<EventTrigger>();
		if (trigger == null)
		{
			trigger = obj.AddComponent<EventTrigger>();
		}
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		// The event data is dropped so parameterless callbacks fit; each call appends another
		// entry, so registering the same callback twice runs it twice.
		entry.callback.AddListener( (eventData) => 
		{
			call.Invoke ();
		} );
		trigger.triggers.Add(entry);
	}
	private Vector2 mouseLocalPosition(Transform origin)
	{
		return origin.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}
	//겹치는 객체로 가져오기
	RSRegister getOverlapPoint(Vector2 point, List<RSRegister> controllables)
	{
		foreach(RSRegister controllable in controllables)
		{
			if (isOverlapPoint(point,controllable.rectTransform))
			{
				return controllable;
			}
		}
		return null;
	}
	RectTransform getOverlapPoint(Vector2 point, RectTransform[] rectTransforms)
	{
		foreach(RectTransform rect in rectTransforms)
		{
			if (isOverlapPoint(point,rect))
			{
				return rect;
			}
		}
		return null;
	}
	//겹치는지 체크
	bool isOverlapPoint(Vector2 point, RectTransform rectTransform)
	{
		// The point is taken into the rect's local space first, so rotation and scale of the rect
		// are accounted for.
		return rectTransform.rect.Contains(rectTransform.InverseTransformPoint(point));
	}
}
