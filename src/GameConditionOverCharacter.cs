using UnityEngine;

/// <summary>
/// Registers itself with GameController in Start; GameController reads its flags to decide on game
/// over.
/// </summary>
public class GameConditionOverCharacter : MonoBehaviour {
	public bool isAvailableForGameOver;
	public bool isSelfishAtGameOver;
	public bool isGameOverCount;
	void Start() {
		FindObjectOfType<GameController>().conditionOverCharacter.Add (this);
	}
}
