/*
 * Spawns bubble particles at random points inside this RectTransform, on a random delay. Awake
 * collects the child particle systems as hidden templates. Start begins a coroutine that, after
 * each wait, clones one template, places and plays it, and then starts the next wait.
 */
using UnityEngine;
using System.Collections;

public class BubbleGenerator : MonoBehaviour {
	ParticleSystem[] bubbles;
	RectTransform rectTransform;
	public float minDelay = 1f;
	public float maxDelay = 5f;
	void Awake() {
		// Children are read once, so templates added later are never used; each child is assumed
		// to carry a ParticleSystem.
		bubbles = new ParticleSystem[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			bubbles[i] = transform.GetChild(i).GetComponent<ParticleSystem>();
			bubbles[i].gameObject.SetActive(false);
		}
		rectTransform = this.GetComponent<RectTransform> ();
	}
	void Start() {
		StartCoroutine (genBubble (0f));
	}
	IEnumerator genBubble(float time) {
		yield return new WaitForSeconds (time);
		// The bubble is spawned first, then a fresh coroutine is started with a delay drawn
		// between minDelay and maxDelay.
		genBubble ();
		StartCoroutine (genBubble (Random.Range(minDelay,maxDelay)));
	}
	float genBubble() {
		// One random t is used for both axes, so spawn points lie on the diagonal from rect.min to
		// rect.max, then go to world space.
		Vector3 position = transform.TransformPoint(Vector2.Lerp (rectTransform.rect.min, rectTransform.rect.max, Random.Range (0f, 1f)));
		ParticleSystem bubble = UniGOFunc.Instantiate(bubbles [Random.Range (0, bubbles.Length)].transform,transform).GetComponent<ParticleSystem> ();
		position.z = bubble.transform.position.z;
		bubble.transform.position = position;
		bubble.gameObject.SetActive (true);
		bubble.Play ();
		// The clone outlives its emission by the start lifetime so the last particles can finish
		// before it is destroyed.
		Destroy (bubble.gameObject, bubble.main.duration + bubble.main.startLifetimeMultiplier);
		return bubble.main.duration;
	}
}
