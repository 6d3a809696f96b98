using UnityEngine;

/// <summary>
/// Registers itself with the scene's GameController in Start; GameController reads its three flags
/// to decide on game completion.
/// </summary>
public class GameConditionCompleteCharacter : MonoBehaviour {
	public bool isAvailableForGameComplete;
	public bool isSelfishAtGameComplete;
	/// <summary>
	/// Defaults to true, so a completion character counts unless told otherwise.
	/// </summary>
	public bool isGameCompleteCount = true;
	void Start() {
		FindObjectOfType<GameController>().conditionCompleteCharacter.Add (this);
	}
}
