using UnityEngine;

/// <summary>
/// Adds an AnimateAtGameComplete event to this object and, when it fires, sets the Image colour
/// parsed from a hex string.
/// </summary>
public class WallGoalAnimateAtGameComplete : MonoBehaviour {
	void Awake() {
		gameObject.AddComponent<AnimateAtGameComplete> ().animate.AddListener (onGameComplete);
	}
	void onGameComplete () {
		GetComponent<UnityEngine.UI.Image> ().color = UniversalFunc.parseColor("ff0000");
	}
}
