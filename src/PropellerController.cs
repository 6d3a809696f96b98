using UnityEngine;

public class PropellerController : MonoBehaviour {
	public float speed;
	Animator anim;
	RectTransform rectTransform;
	Vector2 position;
	/// <summary>
	/// The start anchored position is stored and forced back every frame after the Animator has
	/// written, so an animation cannot move the propeller.
	/// </summary>
	void Start () {
		rectTransform = GetComponent<RectTransform> ();
		anim = GetComponent<Animator> ();
		anim.SetFloat ("speed", speed);
		position = rectTransform.anchoredPosition;
	}
	
	// LateUpdate runs after the Animator has written this frame
	void LateUpdate () {
		rectTransform.anchoredPosition = position;
	}
}
