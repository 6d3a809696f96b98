/*
 * At Start, replaces a placeholder object with an instance of a prefab, copying its scale, sibling
 * order, anchors, rotation and position, then destroys the placeholder. In the editor, OnValidate
 * sizes the placeholder's RectTransform to the prefab's pivot and size, so the layout matches
 * before play. Both paths pick the prefab through getPrefab.
 */
using UnityEngine;


public class UpdatePrefab : MonoBehaviour {

	public string prefabName;
	public Transform prefab;
	public bool resizeByPrefab = true;

	// Use this for initialization
	void Start () {
		Transform myPrefab = getPrefab();
		if (myPrefab != null) {
			Transform newTf = UniGOFunc.Instantiate (myPrefab, transform.position, transform.rotation, transform.parent);
			// The copied prefab may carry UpdatePrefab too; removing it keeps the new instance
			// from replacing itself again in its own Start.
			foreach (UpdatePrefab comp in newTf.GetComponents<UpdatePrefab>()) {
				Destroy (comp);
			}
			newTf.name = "[U] "+myPrefab.name+"_["+name+"]";
			newTf.localScale = transform.localScale;
			newTf.SetSiblingIndex (transform.GetSiblingIndex());
			RectTransform placeholderRect = transform.GetComponent<RectTransform>();
			RectTransform rectTrn = newTf.GetComponent<RectTransform> ();
			if (placeholderRect != null && rectTrn != null) {
				// Size is read before the anchors change, so the prefab's own width and height are
				// reapplied under the placeholder's anchors.
				var size = rectTrn.rect;
				rectTrn.anchorMin = placeholderRect.anchorMin;
				rectTrn.anchorMax = placeholderRect.anchorMax;
				rectTrn.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.width);
				rectTrn.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.height);
				rectTrn.localRotation = transform.localRotation;
				// Picks the placeholder-rect point at the instance's pivot, for example its centre
				// for pivot (0.5, 0.5), converted to world space.
				Vector2 position = placeholderRect.TransformPoint(new Vector2 (placeholderRect.rect.min.x + placeholderRect.rect.width * rectTrn.pivot.x, placeholderRect.rect.min.y + placeholderRect.rect.height * rectTrn.pivot.y));
				rectTrn.position = position;
			}
			
			Destroy (gameObject);
			
		} else {
			Debug.LogError("Not found Prefab name "+prefabName);
		}
		// Runs on both paths; when no prefab is found, only this component goes and the
		// placeholder stays.
		Destroy (this);
	}

	void OnValidate() {
		if (resizeByPrefab) {
			Transform myPrefab = getPrefab ();
			if (myPrefab != null) {
				RectTransform rectTrn = GetComponent<RectTransform> ();
				RectTransform rectPrefab = myPrefab.GetComponent<RectTransform> ();
				if (rectPrefab == null) {
					return;
				}
				rectTrn.pivot = rectPrefab.pivot;
				rectTrn.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, rectPrefab.rect.width);
				rectTrn.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, rectPrefab.rect.height);
			}
		}
	}

	public Transform getPrefab() {
		Transform myPrefab = null;
		// A prefab loaded from Resources by name wins; the serialized prefab field is used only
		// when loading yields nothing.
		if (prefabName != null) {
			GameObject obj = Resources.Load (prefabName, typeof(GameObject)) as GameObject;
			if (obj != null && obj.transform != null) {
				myPrefab = obj.transform;
			}
		}
		if (myPrefab == null) {
			myPrefab = prefab;
		}
		return myPrefab;
	}
}
