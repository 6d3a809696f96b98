using UnityEngine;

public class PropellerController : MonoBehaviour {
	public float speed;
	Animator anim;
	RectTransform rectTransform;
	Vector2 position;
	/// <summary>
	/// The start anchored position is stored and forced back every frame, so an animation cannot
	/// move the propeller.
	/// </summary>
	void Start () {
		rectTransform = GetComponent<RectTransform> ();
		anim = GetComponent<Animator> ();
		anim.SetFloat ("speed", speed);
		position = rectTransform.anchoredPosition;
	}
	
	// Update is called once per frame
	void Update () {
		rectTransform.anchoredPosition = position;
	}
}
