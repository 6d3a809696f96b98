/*
 * Sets the Animator bool named animCondition true while a hunter-tagged object collides with this
 * goal, or while a hunter whose CharacterInterface status is Satisfy sits in its trigger.
 * Collisions are counted in huntedCount and trigger hunters are kept in satisfiedHunters.
 * updateAnimation combines both and calls SetBool only when the result changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoalController : MonoBehaviour
{
    public string animCondition;

    public string[] hunterTags;

    private Animator anim;
    /// <summary>
    /// Raised on each collision enter and lowered on each exit with a hunter tag, so it counts
    /// contacts, not distinct hunters.
    /// </summary>
    private int huntedCount;
    private bool inTrigger;
    private bool isGoaled;
    /// <summary>
    /// A set, so adding the same collider on every stay frame keeps a single entry.
    /// </summary>
    private HashSet<Collider2D> satisfiedHunters = new HashSet<Collider2D>();

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    new protected void OnCollisionEnter2D(Collision2D collision)
    {
        //hunter
        if (UniversalFunc.isExist(collision.transform.tag, hunterTags))
        {
            huntedCount++;
        }
        updateAnimation();
    }
    new protected void OnCollisionExit2D(Collision2D collision)
    {
        //hunter
        if (UniversalFunc.isExist(collision.transform.tag, hunterTags))
        {
            huntedCount--;
        }
        updateAnimation();
    }

    protected new void OnTriggerStay2D(Collider2D other)
    {
        _OnTriggerStay2D(other);
    }
    /// <summary>
    /// A hunter that leaves no longer counts. inTrigger holds while any satisfied hunter is inside.
    /// </summary>
    protected new void OnTriggerExit2D(Collider2D other)
    {
        satisfiedHunters.Remove(other);
        inTrigger = satisfiedHunters.Count > 0;
        updateAnimation();
    }

    void _OnTriggerStay2D(Collider2D other)
    {
        bool isHit = false;
        //hunter
        if (!UniversalFunc.isExist(other.transform.tag, hunterTags))
        {
            return;
        }

        CharacterInterface hunter = other.transform.GetComponent<CharacterInterface>();
        if (hunter != null)
        {
            if (hunter.collisionStatus == CharacterInterface.CharacterStatus.Satisfy)
            {
                isHit = (hunter.collisionStatus == CharacterInterface.CharacterStatus.Satisfy);
            }
        }
        // Hunters without a CharacterInterface, or not in Satisfy, are removed, so a hunter that
        // loses Satisfy while inside stops counting.
        if (isHit) satisfiedHunters.Add(other); else satisfiedHunters.Remove(other);
        inTrigger = satisfiedHunters.Count > 0;
        updateAnimation();
    }
    private void updateAnimation()
    {
        bool isGoal = inTrigger || huntedCount > 0;
        if (isGoaled != isGoal)
        {
            isGoaled = !isGoaled;
            anim.SetBool(animCondition, isGoaled);
        }
    }


}
