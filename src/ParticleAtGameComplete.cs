/*
 * AnimateAtGameComplete is only a holder for a parameterless event. ParticleAtGameComplete adds
 * one such holder to its object and listens on it. It creates a hidden StarExplode particle child
 * in Awake, and when the event fires it moves the child to the centre of this rect and plays it.
 */
using UnityEngine;

public class AnimateAtGameComplete : MonoBehaviour {
	public UnityEngine.Events.UnityEvent animate = new UnityEngine.Events.UnityEvent();
}

public class ParticleAtGameComplete : MonoBehaviour {
	ParticleSystem newStarExplode;
	void Awake() {
		gameObject.AddComponent<AnimateAtGameComplete> ().animate.AddListener (onGameComplete);
		ParticleSystem starExplode = Resources.Load("StarExplode", typeof(ParticleSystem)) as ParticleSystem;

		// Creating the clone early and disabling it keeps it ready, so the event only needs to
		// reposition it and play.
		newStarExplode = UniGOFunc.Instantiate (starExplode.transform, transform).GetComponent<ParticleSystem>();
		newStarExplode.Stop();
		newStarExplode.gameObject.SetActive (false);
	}
	void onGameComplete () {
		// The rect centre is in local space and is turned into world space before the particle is
		// placed.
		newStarExplode.transform.position = transform.TransformPoint(GetComponent<RectTransform>().rect.center);
		newStarExplode.gameObject.SetActive (true);
		newStarExplode.Play ();
	}
}
