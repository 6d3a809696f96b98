using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gathers the registered condition characters and folds their flags into one of three outcomes,
/// for completion and for game over.
/// </summary>
public class GameController : MonoBehaviour {
	/// <summary>
	/// no: nothing triggers; force: triggers without counting; count: triggers and counts.
	/// </summary>
	public enum GameAffectStatus {
		no,
		force,
		count
	}
	[System.NonSerialized]public List<GameConditionCompleteCharacter> conditionCompleteCharacter = new List<GameConditionCompleteCharacter> ();
	[System.NonSerialized]public List<GameConditionOverCharacter> conditionOverCharacter = new List<GameConditionOverCharacter>();
	void Start() {
		
	}
	public GameAffectStatus isAvailableForGameComplete() {
		// With no registered characters, neither outcome can ever trigger.
		if (conditionCompleteCharacter.Count == 0)
			return GameAffectStatus.no;
		bool countDefined = false;
		bool selfish = false;
		bool available = true;
		bool countAvailble = false;
		bool notCountAvailble = true;
		// available stays true only if every character is ready; selfish becomes true if any ready
		// character can trigger on its own.
		foreach(GameConditionCompleteCharacter character in conditionCompleteCharacter) {
			if (character.isAvailableForGameComplete) {
				countDefined = true;
				if (character.isGameCompleteCount)
					countAvailble = true;
				else
					notCountAvailble = false;
				if (character.isSelfishAtGameComplete)
					selfish = true;
			} else {
				available = false;
			}
		}
		if (countDefined)
			if (selfish || available) {
				if (countAvailble)
					return GameAffectStatus.count;
				return GameAffectStatus.force;
			}
		return GameAffectStatus.no;
	}
	public GameAffectStatus isAvailabeForGameOver()
	{
		if (conditionOverCharacter.Count == 0)
			return GameAffectStatus.no;
		bool countDefined = false;
		bool selfish = false;
		bool available = true;
		bool countAvailble = false;
		bool notCountAvailble = true;
		// Same fold as the completion check, using the game-over flags.
		foreach (GameConditionOverCharacter character in conditionOverCharacter)
		{
			if (character.isAvailableForGameOver)
			{
				countDefined = true;
				if (character.isGameOverCount)
					countAvailble = true;
				else
					notCountAvailble = false;
				if (character.isSelfishAtGameOver)
					selfish = true;
			}
			else
			{
				available = false;
			}
		}
		if (countDefined)
			if (selfish || available)
			{
				if (countAvailble)
					return GameAffectStatus.count;
				return GameAffectStatus.force;
			}
		return GameAffectStatus.no;
	}
}
