using UnityEngine;

public class BangChuyen : MonoBehaviour {
	SurfaceEffector2D effector;
	Animator anim;
	// Use this for initialization
	void Start () {
		effector = GetComponent<SurfaceEffector2D>();
		anim = GetComponent<Animator> ();
		// A negative effector speed runs the belt animation backwards; the animation speed is the
		// effector speed divided by 100, so 250 gives 2.5.
		anim.SetBool ("Forward", effector.speed>=0);
		anim.speed = Mathf.Abs(effector.speed / 100);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
