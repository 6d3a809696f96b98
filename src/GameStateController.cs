using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level state that the characters register with. Each frame it reports them to the GameController
/// through a complete and an over condition on this object.
/// </summary>
public class GameStateController : MonoBehaviour
{
    private List<CharacterInterface> satisfyCharacters = new List<CharacterInterface>();
    private List<CharacterInterface> failableCharacters = new List<CharacterInterface>();

    private GameConditionCompleteCharacter completeCondition;
    private GameConditionOverCharacter overCondition;

    void Awake()
    {
        completeCondition = gameObject.AddComponent<GameConditionCompleteCharacter>();

        overCondition = gameObject.AddComponent<GameConditionOverCharacter>();
        overCondition.isSelfishAtGameOver = true;
        overCondition.isGameOverCount = false;
    }

    void Update()
    {
        completeCondition.isAvailableForGameComplete = isAvailableForGameComplete();
        overCondition.isAvailableForGameOver = isAvailableForGameOver();
    }

    /// <summary>
    /// Some active satisfy character is Satisfy and every active one is idle. isIdle() is asked of
    /// every active character, since it updates its own moving/idle state when asked.
    /// </summary>
    bool isAvailableForGameComplete()
    {
        bool satisfied = false;
        bool allIdle = true;
        foreach (CharacterInterface character in satisfyCharacters)
        {
            if (!character.gameObject.activeSelf)
                continue;

            if (character.collisionStatus == CharacterInterface.CharacterStatus.Satisfy)
                satisfied = true;
            if (!character.isIdle())
                allIdle = false;
        }
        return satisfied && allIdle;
    }

    /// <summary>
    /// With satisfy characters registered: over when every active one has come down to its
    /// idleMinY and is idle, or else when any failable character (active or not) has Failed.
    /// </summary>
    bool isAvailableForGameOver()
    {
        if (satisfyCharacters.Count == 0)
            return false;

        if (allFallenAndIdle())
            return true;

        foreach (CharacterInterface character in failableCharacters)
        {
            if (character.collisionStatus == CharacterInterface.CharacterStatus.Failed)
                return true;
        }
        return false;
    }

    bool allFallenAndIdle()
    {
        foreach (CharacterInterface character in satisfyCharacters)
        {
            if (character.gameObject.activeSelf && character.transform.position.y > character.idleMinY)
                return false;
        }

        // Only reached when all have fallen; then isIdle() is asked of every active one.
        bool allIdle = true;
        foreach (CharacterInterface character in satisfyCharacters)
        {
            if (character.gameObject.activeSelf && !character.isIdle())
                allIdle = false;
        }
        return allIdle;
    }

    public void addAsSatisfyCharacter(CharacterInterface character)
    {
        if (character != null)
            satisfyCharacters.Add(character);
    }

    public void addAsFailableCharacter(CharacterInterface character)
    {
        if (character != null)
            failableCharacters.Add(character);
    }
}
