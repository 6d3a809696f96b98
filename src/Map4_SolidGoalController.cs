using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Marks the level as completable while at least one hunter is owned by this goal. A hunter becomes
/// owned when it collides with the goal's own collider, and stops being owned when it leaves the
/// trigger of the OwningArea child. Only objects tagged with one of hunterTags count.
/// </summary>
public class Map4_SolidGoalController : MonoBehaviour
{
    public bool noneCountAtComplete;

    public string[] hunterTags;

    GameConditionCompleteCharacter affactableCharacter;

    [System.NonSerialized]
    public List<Transform> ownedHunters = new List<Transform>();

    void Awake()
    {
        affactableCharacter = gameObject.AddComponent<GameConditionCompleteCharacter>();
        
        // noneCountAtComplete is read here in Awake, so it has to be set before then, e.g. in the
        // Inspector.
        affactableCharacter.isGameCompleteCount = !noneCountAtComplete;
    }

    void Start()
    {
        CollisionEnterExitCallback2D collisionCallback = gameObject.AddComponent<CollisionEnterExitCallback2D>();
        TriggerEnterExitCallback2D callback = transform.Find("OwningArea").gameObject.AddComponent<TriggerEnterExitCallback2D>();
        collisionCallback.acceptTags = hunterTags;
        callback.acceptTags = hunterTags;

        collisionCallback.onCollisionEnter.AddListener(onHunterEnter);
        callback.onTriggerExit.AddListener(onHunterExit);
    }

    void onHunterEnter(GameObject obj, Collision2D coll)
    {
        // Each transform is listed once, so a repeated collision does not add the same hunter
        // twice.
        if (!ownedHunters.Contains(coll.transform))
        {
            ownedHunters.Add(coll.transform);
        }

        updateOwned();
    }

    void onHunterExit(GameObject obj, Collider2D coll)
    {
        ownedHunters.Remove(coll.transform);

        updateOwned();
    }
    
    void updateOwned()
    {
        if (ownedHunters.Count > 0)
        {
            affactableCharacter.isAvailableForGameComplete = true;
        }
        else
        {
            affactableCharacter.isAvailableForGameComplete = false;
        }
    }

    public Transform[] getOwnedObject()
    {
        return ownedHunters.ToArray();
    }
}
