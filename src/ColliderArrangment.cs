/*
 * Pushes an object out of any other collider that overlaps it, a little each frame, and then
 * removes itself. Each Update collects the colliders of the object and its children, finds the
 * first one touching a foreign collider, measures the separation between that pair and moves the
 * transform along it, capped by speed. When no pair is found and destroyIfNotOverlap is set the
 * component destroys itself, so adding it starts one separation pass.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 *콜라이더끼리 겹치는지 확인하고 겹치면 떼어낸다.
 */
public class ColliderArrangment : MonoBehaviour
{
	public string[] ignoreTags = {};
	public float moveSpeed = 80;
	public bool destroyIfNotOverlap = true;
	private bool ignoreTrigger = true;
	private bool ignoreSibling = true;
	private float currentTimeCount;
	private Vector2 awayVector = new Vector2(0,0);

	private void Awake()
	{
		// A component added to an object that already has one removes itself, so repeated
		// AddComponent calls keep a single instance running.
		if (gameObject.GetComponents<ColliderArrangment>().Length > 1)
			Destroy(this);
	}
	private void Start ()
	{
	}
	private void Update ()
	{
		Collider2D[] overlaps = getOverlapColliders();
		if (overlaps.Length >= 2)
		{
			Collider2D mainColl = overlaps [0];
			Collider2D collider = overlaps [1];

			awayVector = awayFromCollider(transform,mainColl,collider);
			float moveSpeed = this.moveSpeed * Time.deltaTime;
			// The step is capped at moveSpeed times the frame time: with 80 and a 0.02 s frame it
			// moves at most 1.6 units per frame, spreading a large push over several frames.
			Vector2 newV = Vector2.ClampMagnitude(awayVector,moveSpeed);
			// awayFromCollider returns NaN when the pair is not overlapped or the distance is
			// invalid, and this check skips the move then.
			if (!float.IsNaN(newV.x))
			{
				// The push is a world-space vector while Translate works in local space by
				// default, so it is converted first.
				transform.Translate(transform.InverseTransformVector(newV));
			}
		}
		else if (destroyIfNotOverlap)
		{
			Destroy(this);
		}
	}
	//겹치는 콜라이더를 가져온다.(상대가 자기 자신의 바로 위에 있는 하위 노드이면 제외한다.)
	//그리고 자기 자신과 겹친쪽의 Collider2D를 버림 : 신체에 있어서 트리거를 아직 구분할 수 없으므로.
	private Collider2D[] getOverlapColliders()
	{
		//자기 자신과 자신의 하위 개체의 모든 콜라이더를 가져온다.
		List<Collider2D> colliders = new List<Collider2D>(GetComponentsInChildren<Collider2D>());
		//가져온 콜라이더가 다른 어떠한 콜라이더와 접촉했는지 탐사.
		foreach (Collider2D coll in colliders)
		{
			if (ignoreTrigger && coll.isTrigger)
				continue;
			// The object's own colliders are passed as the ignore list, so parts of the same
			// object never count as an overlap.
			Collider2D overlap = getOverlapCollider(coll, colliders.ToArray (), ignoreTags);
			if (overlap != null)
				return new Collider2D[]{ coll, overlap };
		}
		return new Collider2D[]{};
	}
	//target에서 밀어낼 방향을 가져옴.
	Vector2 awayFromCollider(Transform transform, Collider2D transformCollider, Collider2D away)
	{
		ColliderDistance2D dist = transformCollider.Distance(away);
		if (dist.isValid)
		{
			Vector2 distV = dist.pointB - dist.pointA;
			if (dist.isOverlapped)
				return distV;
		}
		else
			Debug.Log("Distance is not valid");
		return new Vector2(float.NaN,float.NaN);
	}
	Collider2D getOverlapCollider(Collider2D coll, Collider2D[] ignoreColls, string[] ignoreTags)
	{
		// At most 20 overlapping colliders are examined; any beyond that do not fit the buffer.
		Collider2D[] results = new Collider2D[20];
		coll.OverlapCollider(new ContactFilter2D(), results);

		foreach(Collider2D overlap in results)
		{
			if (overlap != null)
			if (!ignoreSibling || ignoreSibling && overlap.attachedRigidbody != coll.attachedRigidbody)
			if (!ignoreTrigger || ignoreTrigger && !overlap.isTrigger)
			if (!System.Array.Exists(ignoreColls, tag => tag == overlap))
			if (!System.Array.Exists(ignoreTags, tag => tag.Equals(overlap.transform.tag)))
				return overlap;
		}

		return null;
	}
}
