/*
 * Adds a game-over condition that does not count and is selfish, and turns it on once the top edge
 * of this object's colliders drops below the bottom of the parent Canvas rectangle. The edge
 * offset and the floor are measured once in Start, and the flag is refreshed every frame.
 */
using UnityEngine;

public class ConditionFallout : MonoBehaviour {
	GameConditionOverCharacter conditionOver;
	float topWorldspaceOffset;
	float minimumY;
	void Awake() {
		conditionOver = gameObject.AddComponent<GameConditionOverCharacter> ();
		conditionOver.isGameOverCount = false;
		conditionOver.isSelfishAtGameOver = true;
	}
	void Start () {
		// The offset from the pivot to the top of the colliders is stored, so the top edge can be
		// tracked later from transform.position alone.
		topWorldspaceOffset = getTopColliderOnWorldspace () - transform.position.y;
		RectTransform rect = UniGOFunc.getParent (transform, typeof(Canvas)).GetComponent<RectTransform> ();
		minimumY = rect.TransformPoint(rect.rect.min).y;
	}
	void Update () {
		conditionOver.isAvailableForGameOver = transform.position.y + topWorldspaceOffset < minimumY;
	}
	float getTopColliderOnWorldspace() {
		// NaN marks "no collider seen yet"; with no Collider2D the result stays NaN, and the
		// comparison in Update is then always false.
		float yPosition = float.NaN;
		foreach (Collider2D coll in GetComponents<Collider2D> ()) {
			if (float.IsNaN (yPosition))
				yPosition = coll.bounds.max.y;
			else {
				if (yPosition < coll.bounds.max.y)
					yPosition = coll.bounds.max.y;
			}
		}
		return yPosition;
	}
}
