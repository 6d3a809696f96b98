/*
 * Tracks whether a physics object has reached a goal or hit something fatal, by matching the tags
 * of what it touches against goalTags and breakTags and storing the result in collisionStatus.
 * Start registers the object with a GameStateController and a Map3_GameStateController found under
 * the parent Canvas. It registers as satisfiable, failable or both, depending on which tag lists
 * are non-empty. triggerInside picks the trigger rule: when false, entering is enough; when true,
 * the bounds must contain each other during stay and exit. Failed is final, because every handler
 * returns early once it is set. isIdle reports whether the body has settled.
 */
using UnityEngine;
using System;

public class CharacterInterface : MonoBehaviour
{
    public enum CharacterStatus
    {
        Normal//普通、通常
        ,Satisfy//満たします、満足
        ,Failed
    }
    public bool destroyWhileMoveOut;
    /// <summary>
    /// Margin added on every side of the outer box in the containment test; larger values accept
    /// objects that stick out a little.
    /// </summary>
    public float broaden;

    public bool triggerInside = true;
    public string[] goalTags;
    public string[] breakTags;
    [NonSerialized]
    public CharacterStatus collisionStatus;

    private Rigidbody2D rigidBody2D;
    private bool isIdling = true;

    [NonSerialized]
    public float forceMinY;
    [NonSerialized]
    public float idleMinY;
    public bool idleCondition;

    // Use this for initialization
    protected void Start()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();

        GameStateController gameStateController = UniGOFunc.getParent(transform, typeof(Canvas)).GetComponentInChildren<GameStateController>();
        if (gameStateController != null)
        {
            if (goalTags != null && goalTags.Length != 0)
            {
                gameStateController.addAsSatisfyCharacter(this);
            }
            if (breakTags != null && breakTags.Length != 0)
            {
                gameStateController.addAsFailableCharacter(this);
            }
        }

        Map3_GameStateController map3GameStateController = UniGOFunc.getParent(transform, typeof(Canvas)).GetComponentInChildren<Map3_GameStateController>();
        if (map3GameStateController != null)
        {
            if (goalTags != null && goalTags.Length != 0)
            {
                map3GameStateController.addAsSatisfyCharacter(this);
            }
            if (breakTags != null && breakTags.Length != 0)
            {
                map3GameStateController.addAsFailableCharacter(this);
            }
        }

        RectTransform canvas = UniGOFunc.getParent(transform, typeof(Canvas)).GetComponent<RectTransform>();

        // 上にドラックの時、アイテムがはっきり見ることのできる範囲
        idleMinY = canvas.TransformPoint(canvas.rect.min + new Vector2(0.0f, 170.0f)).y;
        // A point 50 canvas units below the canvas bottom edge, converted to a world y; isIdle
        // treats anything below it as idle.
        forceMinY = canvas.TransformPoint(canvas.rect.min + new Vector2(0.0f, -50.0f)).y;
    }



    public bool isIdle()
    {

        if (rigidBody2D == null)
        {
            return true;
        }
        // Hysteresis: a speed under 1 counts as idle and one over 10 as moving, while speeds in
        // between keep the previous answer, so a body slowing from 12 to 5 still reads as moving.
        if (rigidBody2D.velocity.magnitude < 1.0f)
        {
            isIdling = true;
        }
        else if (rigidBody2D.velocity.magnitude > 10.0f)
        {
            isIdling = false;
        }


        if (!isIdling)
        {
            // A body that has fallen below forceMinY is reported idle even while it is still
            // moving fast.
            if (transform.position.y < forceMinY)
            {
                isIdling = true;
            }
        }

        return isIdling;
    }

    protected new void OnCollisionEnter2D(Collision2D collision)
    {
        if (collisionStatus == CharacterStatus.Failed)
        {
            return;
        }

        if (UniversalFunc.isExist(collision.transform.tag, goalTags))
        {
            collisionStatus = CharacterStatus.Satisfy;
        }
        // Checked after the goal test, so a tag listed in both arrays ends as Failed.
        if (UniversalFunc.isExist(collision.transform.tag, breakTags))
        {
            collisionStatus = CharacterStatus.Failed;
        }
    }
    protected new void OnCollisionExit2D(Collision2D collision)
    {
        if (collisionStatus == CharacterStatus.Failed)
        {
            return;
        }

        if (UniversalFunc.isExist(collision.transform.tag, goalTags))
        {
            collisionStatus = CharacterStatus.Normal;
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!triggerInside)
        {
            if (collisionStatus == CharacterStatus.Failed)
            {
                return;
            }

            if (UniversalFunc.isExist(collision.transform.tag, goalTags))
            {
                collisionStatus = CharacterStatus.Satisfy;
            }
            if (UniversalFunc.isExist(collision.transform.tag, breakTags))
            {
                collisionStatus = CharacterStatus.Failed;
            }
        }
    }

    protected new void OnTriggerStay2D(Collider2D other)
    {
        if (triggerInside)
        {
            _OnTriggerStay2D(other);
        }
    }
    protected new void OnTriggerExit2D(Collider2D other)
    {
        // With triggerInside, leaving reruns the same containment check as staying instead of
        // resetting the status.
        if (triggerInside)
        {
            _OnTriggerStay2D(other);
        }
        else
        {
            if (collisionStatus == CharacterStatus.Failed)
            {
                return;
            }

            if (UniversalFunc.isExist(other.transform.tag, goalTags))
            {
                collisionStatus = CharacterStatus.Normal;
            }
        }
    }
    protected void _OnTriggerStay2D(Collider2D other)
    {
        if (collisionStatus == CharacterStatus.Failed)
        {
            return;
        }

        // A tag in both lists is handled only as a goal, because the break test is an else-if.
        // Leaving the goal box drops Satisfy back to Normal, while a break counts only once
        // contained.
        if (UniversalFunc.isExist(other.transform.tag, goalTags))
        {
            if (isInside(other.transform))
            {
                collisionStatus = CharacterStatus.Satisfy;
            }
            else
            {
                collisionStatus = CharacterStatus.Normal;
            }
        }
        else if (UniversalFunc.isExist(other.transform.tag, breakTags))
        {
            if (isInside(other.transform))
            {
                collisionStatus = CharacterStatus.Failed;
            }
        }
    }

    protected bool isInside(Transform otherTransform)
    {
        Line2 ownBound = collidersBound(transform);
        Line2 otherBound = collidersBound(otherTransform);
        // Either box inside the other counts, so both a small character in a large zone and a
        // large character around a small zone match.
        return isInside(ownBound, otherBound) || isInside(otherBound, ownBound);
    }

    private Line2 collidersBound(Transform transform)
    {
        Vector2 min = new Vector2(0.0f, 0.0f);
        Vector2 max = new Vector2(0.0f, 0.0f);

        // GetComponents reads colliders on this object only, not its children; the result is their
        // union box with p1 = min and p2 = max, or null when there are none.
        Collider2D[] colliders = transform.GetComponents<Collider2D>();
        bool isFirst = true;
        foreach (Collider2D collider in colliders)
        {
            if (isFirst)
            {
                min = collider.bounds.min;
                max = collider.bounds.max;
                isFirst = false;
            }
            else
            {
                min.x = Mathf.Min(min.x, collider.bounds.min.x);
                min.y = Mathf.Min(min.y, collider.bounds.min.y);
                max.x = Mathf.Max(max.x, collider.bounds.max.x);
                max.y = Mathf.Max(max.y, collider.bounds.max.y);
            }
        }
        if (isFirst)
        {
            return null;
        }

        return new Line2(min, max);
    }

    private bool isInside(Line2 innerBound, Line2 outerBound)
    {
        // Widens a new Line2 so the bounds passed in stay unwidened for the mirrored call in
        // isInside(Transform).
        outerBound = new Line2(outerBound.p1, outerBound.p2);
        outerBound.p1.x -= broaden;
        outerBound.p1.y -= broaden;
        outerBound.p2.x += broaden;
        outerBound.p2.y += broaden;
        // Min edges compare with >= and max edges with strict <. With broaden 5, an outer box
        // (0,0)-(100,100) becomes (-5,-5)-(105,105) and accepts an inner box reaching x = 104.
        return innerBound.p1.x >= outerBound.p1.x && innerBound.p1.y >= outerBound.p1.y &&
            innerBound.p2.x < outerBound.p2.x && innerBound.p2.y < outerBound.p2.y;
    }
}
