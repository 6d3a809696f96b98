using UnityEngine;

/// <summary>
/// Once this object's collider no longer overlaps the parent Canvas rectangle in world space, it
/// plays a colour-tinted explosion, starts game over with a 1.5 second delay through GameCaller,
/// and removes only this component, so the check fires once.
/// </summary>
public class ExplodeWhileMoveOut : MonoBehaviour {
	public Color color;
	ParticleSystem particle;
	RectTransform canvas;
	Collider2D coll;
	void Awake() {
		particle = (Resources.Load("BallExplode", typeof(Transform)) as Transform).GetComponent<ParticleSystem>();
		coll = GetComponent<Collider2D> ();
	}
	void Update () {
		if (canvas == null) {
			// The canvas is looked up lazily on the first Update rather than in Awake.
			canvas = GetComponentInParent<Canvas> ().GetComponent<RectTransform> ();
		}
		if (!isCollide (coll, canvas)) {
			playParticle();
			FindObjectOfType<GameCaller> ().gameOver.Invoke (1.5f);
			// Only this script is destroyed; the GameObject and its collider stay in the scene.
			UnityEngine.Object.Destroy (this);
		}
	}
	bool isCollide(Collider2D coll, RectTransform rectTransform) {
		// A missing collider counts as no overlap, so the object explodes on its first Update.
		if (coll == null)
			return false;
		Vector2 minColl = coll.bounds.min;
		Vector2 maxColl = coll.bounds.max;
		Vector2 minTrans = rectTransform.TransformPoint(rectTransform.rect.min);
		Vector2 maxTrans = rectTransform.TransformPoint(rectTransform.rect.max);
		// Strict comparisons mean that bounds which only touch the canvas edge count as outside.
		return (maxColl.x > minTrans.x && maxColl.y > minTrans.y && minColl.x < maxTrans.x && minColl.y < maxTrans.y);
	}
	void playParticle() {
		ParticleSystem newParticle = UniGOFunc.Instantiate(particle.transform).GetComponent<ParticleSystem> ();
		newParticle.transform.position = transform.position;
		// The clone is stopped, recoloured to the public color and played again; it is destroyed
		// after its duration plus start lifetime.
		newParticle.Stop ();
		var main = newParticle.main;
		main.startColor = new ParticleSystem.MinMaxGradient (color);
		newParticle.Play ();
		Destroy (newParticle.gameObject, newParticle.main.duration + newParticle.main.startLifetimeMultiplier);
	}
}
