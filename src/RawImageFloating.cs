using UnityEngine;

/// <summary>
/// Scrolls the RawImage texture sideways by shifting uvRect.x by speed per second; unscaled time
/// keeps it moving while Time.timeScale is 0.
/// </summary>
public class RawImageFloating : MonoBehaviour {
	public float speed;
	UnityEngine.UI.RawImage image;
	void Start () {
		image = GetComponent<UnityEngine.UI.RawImage> ();
	}
	void Update () {
		Rect r = image.uvRect;
		r.x -= speed * Time.unscaledDeltaTime;
		image.uvRect = r;
	}
}
