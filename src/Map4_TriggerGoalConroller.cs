using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Judges a goal that hunters fall into. A hunter entering this trigger becomes owned, and leaving
/// the OwningArea child's trigger releases it. Each frame it tracks every hunter's speed, whether
/// its center is above the goal's center and whether it is still near the canvas. Completion is
/// offered while a hunter is owned and all hunters are idle. Game over is offered when nothing is
/// owned and either every hunter has left the canvas, or all are idle with none above the goal.
/// </summary>
public class Map4_TriggerGoalConroller : MonoBehaviour {
    public string[] hunterTags;

    Animator anim;

    GameConditionCompleteCharacter affactableCharacter;
    GameConditionOverCharacter conditionOver;

    /// <summary>
    /// These are parallel arrays with the same index, rebuilt together in updateHunters.
    /// </summary>
    Rigidbody2D[] hunters;
    bool[] isHuntersIdle;
    bool[] isHuntersAboveGoal;
    bool[] isHuntersOnCanvas;

    public bool checkPosition = true;

    [System.NonSerialized]
    public List<Transform> ownedHunters = new List<Transform>();

    RectTransform canvas;
    void Awake()
    {
        affactableCharacter = gameObject.AddComponent<GameConditionCompleteCharacter>();

        conditionOver = gameObject.AddComponent<GameConditionOverCharacter>();
        conditionOver.isSelfishAtGameOver = true;
        conditionOver.isGameOverCount = false;
        
        TriggerEnterExitCallback2D callback = gameObject.AddComponent<TriggerEnterExitCallback2D>();
        TriggerEnterExitCallback2D owningArea = transform.Find("OwningArea").gameObject.AddComponent<TriggerEnterExitCallback2D>();
        callback.acceptTags = hunterTags;
        owningArea.acceptTags = hunterTags;

        callback.onTriggerEnter.AddListener(onHunterEnter);
        owningArea.onTriggerExit.AddListener(onHunterExit);
        
        anim = GetComponent<Animator>();

        // Hunters are looked up by tag 0.2 seconds after Awake. Until then, the checks below treat
        // them as idle and in play.
        Invoke("updateHunters", 0.2f);
    }

    void updateHunters()
    {
        GameObject[] objects = UniGOFunc.getAllGameObjectbyTags(hunterTags);
        hunters = new Rigidbody2D[objects.Length];
        isHuntersIdle = new bool[objects.Length];
        isHuntersAboveGoal = new bool[objects.Length];
        isHuntersOnCanvas = new bool[objects.Length];
        for (int n = 0; n < objects.Length; n ++)
        {
            hunters[n] = objects[n].GetComponent<Rigidbody2D>();
            // Every hunter starts as idle, above the goal and on the canvas.
            isHuntersIdle[n] = true;
            isHuntersAboveGoal[n] = true;
            isHuntersOnCanvas[n] = true;
        }
    }

    void updateUnder()
    {
        if (hunters == null || hunters.Length==0) return;
        if(canvas==null) canvas = UniGOFunc.getParent(transform, typeof(Canvas)).GetComponent<RectTransform>();
        Vector2 canvasMin = canvas.TransformPoint(canvas.rect.min);
        Vector2 goalCenter = transform.TransformPoint(GetComponent<RectTransform>().rect.center);
        for (int n = 0; n < hunters.Length; n ++)
        {
            Vector2 hunterCenter = hunters[n].transform.TransformPoint(hunters[n].GetComponent<RectTransform>().rect.center);
            isHuntersAboveGoal[n] = hunterCenter.y >= goalCenter.y;
            // A hunter counts as on the canvas until its center drops more than 10 units below the
            // canvas's bottom edge.
            isHuntersOnCanvas[n] = hunterCenter.y >= canvasMin.y-10;
        }
    }

    void updateIdle()
    {
        if (hunters == null || hunters.Length == 0) return;
        for (int n = 0; n < hunters.Length; n ++)
        {
            // Speeds between 2 and 30 keep the previous state, so a moving hunter stays non-idle
            // until it drops under 2, e.g. speed 10 after speed 40 still reads as moving.
            if (hunters[n].velocity.magnitude < 2f)
            {
                isHuntersIdle[n] = true;
            }
            else if (hunters[n].velocity.magnitude > 30f)
            {
                isHuntersIdle[n] = false;
            }
        }
    }

    bool isAllIdle()
    {
        if (hunters == null || hunters.Length == 0) return true;
        foreach (var hunter in isHuntersIdle)
        {
            if (!hunter)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when no hunter is above the goal's center; false when there are no hunters.
    /// </summary>
    bool isNotAvailableForPlay()
    {
        if (hunters == null || hunters.Length == 0) return false;
        foreach (var hunter in isHuntersAboveGoal)
        {
            if (hunter)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when every hunter has left the canvas; false when there are no hunters.
    /// </summary>
    bool isForceNotAvailableForPlay()
    {
        if (hunters == null || hunters.Length == 0) return false;
        foreach (var hunter in isHuntersOnCanvas)
        {
            if (hunter)
            {
                return false;
            }
        }
        return true;
    }

    void Update () {
        updateIdle();
        updateUnder();
        bool idle = isAllIdle();
        bool limit = !isNotAvailableForPlay();
        // With checkPosition off, the above-goal test is ignored, and only hunters leaving the
        // canvas can cause game over.
        if (!checkPosition) limit = true;
        bool forceLimit = isForceNotAvailableForPlay();
        // Game over needs no owned hunter, plus either all hunters off the canvas, or all of them
        // idle with none above the goal.
        if ((ownedHunters.Count == 0 && forceLimit) || (ownedHunters.Count == 0 && idle && !limit))
        {
            conditionOver.isAvailableForGameOver = true;
        }
        else
        {
            conditionOver.isAvailableForGameOver = false;
        }

        // Completion needs an owned hunter and every hunter idle, so a goal reached while other
        // hunters still move waits for them to settle.
        if (ownedHunters.Count > 0 && idle)
        {
            affactableCharacter.isAvailableForGameComplete = true;
        }
        else
        {
            affactableCharacter.isAvailableForGameComplete = false;
        }
	}

    void onHunterEnter(GameObject obj, Collider2D coll)
    {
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
        // The animator's Goaled flag follows whether any hunter is owned.
        anim.SetBool("Goaled", ownedHunters.Count>0);
    }

    public Transform[] getOwnedObject()
    {
        return ownedHunters.ToArray();
    }
}
