/*
 * Drives the animCondition bool on the Animator according to whether hunter-tagged objects are at
 * the goal, and counts the hunter characters inside a child area named OwningArea. Two sources
 * feed the bool. huntedCount follows collision enters and exits with hunter-tagged objects, and
 * satisfiedHunters holds hunter colliders staying in the trigger whose character is in Satisfy
 * status. updateAnimation ORs the two and calls SetBool only when the result changes.
 * getOwnedObjects is read by Map3_GameStateController when a level ends.
 */
using UnityEngine;

public class Map3_GoalController : MonoBehaviour
{
    public string animCondition;
    public string[] hunterTags;
    Animator anim;

    int huntedCount;
    bool inTrigger;
    bool isGoaled = false;
    /// <summary>
    /// A set is used because OnTriggerStay2D repeats every physics step; adding the same collider
    /// again leaves the count unchanged.
    /// </summary>
    System.Collections.Generic.HashSet<Collider2D> satisfiedHunters = new System.Collections.Generic.HashSet<Collider2D>();

    void Start()
    {
        this.anim = this.GetComponent<Animator>();
    }

    protected void OnCollisionEnter2D(Collision2D collision)
    {
        if (UniversalFunc.isExist(collision.transform.tag, hunterTags))
        {
            // Counts current physical contacts with hunter-tagged objects; each exit undoes one
            // enter.
            this.huntedCount += 1;
        }
        // Called for every collision, including non-hunters; it only changes the Animator when the
        // combined state flips.
        this.updateAnimation();
    }
    protected void OnCollisionExit2D(Collision2D collision)
    {
        if (UniversalFunc.isExist(collision.transform.tag, hunterTags))
        {
            this.huntedCount -= 1;
        }
        this.updateAnimation();
    }

    protected void OnTriggerStay2D(Collider2D other)
    {
        this._OnTriggerStay2D(other);
    }
    /// <summary>
    /// A hunter object that leaves no longer counts, so inTrigger holds while any Satisfy one is
    /// still inside.
    /// </summary>
    protected void OnTriggerExit2D(Collider2D other)
    {
        this.satisfiedHunters.Remove(other);
        this.inTrigger = this.satisfiedHunters.Count > 0;
        this.updateAnimation();
    }

    private void _OnTriggerStay2D(Collider2D other)
    {
        bool isHit = false;
        // Objects without a hunter tag return before touching the set, so they never affect
        // inTrigger.
        if (UniversalFunc.isExist(other.transform.tag, hunterTags) == false)
            return;

        CharacterInterface character = other.transform.GetComponent<CharacterInterface>();
        if (character != null && character.collisionStatus == CharacterInterface.CharacterStatus.Satisfy)
        {
            isHit = (character.collisionStatus == CharacterInterface.CharacterStatus.Satisfy);
        }
        // A hunter that leaves Satisfy status while still inside is removed on its next stay step,
        // so inTrigger tracks status changes as well as position.
        if (isHit) this.satisfiedHunters.Add(other); else this.satisfiedHunters.Remove(other);
        this.inTrigger = this.satisfiedHunters.Count > 0;
        this.updateAnimation();
    }

    private void updateAnimation()
    {
        // For example, no satisfied hunter in the trigger but one hunter touching still gives
        // true.
        bool isGoal = inTrigger || (this.huntedCount > 0);

        if (this.isGoaled != isGoal)
        {
            // Runs only when the state differs, so flipping the stored value equals assigning
            // isGoal.
            this.isGoaled = !this.isGoaled;
            this.anim.SetBool(this.animCondition, this.isGoaled);
        }
    }

    public int getOwnedObjects()
    {
        // The child named OwningArea is looked up on every call.
        Collider2D owningArea = transform.Find("OwningArea").GetComponent<Collider2D>();

        System.Collections.Generic.List<CharacterInterface> ownedCharacters = new System.Collections.Generic.List<CharacterInterface>();

        // Objects are gathered tag by tag, so a tag listed twice in hunterTags would count its
        // objects twice.
        foreach (string tag in this.hunterTags)
        {
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
            foreach (GameObject gameObject in gameObjects)
            {
                CharacterInterface character = gameObject.GetComponent<CharacterInterface>();
                if (character != null)
                {
                    // Checks the character's first Collider2D against the area by bounds only, not
                    // by the exact collider shape.
                    if (this.isCollide(character.GetComponent<Collider2D>(), owningArea)){
                        ownedCharacters.Add(character);
                    }
                }
            }
        }
        return ownedCharacters.Count;
    }
    /// <summary>
    /// Axis-aligned bounds overlap test using &gt;= and &lt;=, so touching edges count; for
    /// example, x ranges 0–2 and 2–4 overlap.
    /// </summary>
    private bool isCollide(Collider2D collider1, Collider2D collider2)
    {
        Vector2 collider1MinPosition = collider1.bounds.min;
        Vector2 collider1MaxPosition = collider1.bounds.max;
        Vector2 collider2MinPosition = collider2.bounds.min;
        Vector2 collider2MaxPosition = collider2.bounds.max;

        return collider1MaxPosition.x >= collider2MinPosition.x &&
            collider1MinPosition.x <= collider2MaxPosition.x &&
            collider1MaxPosition.y >= collider2MinPosition.y &&
            collider1MinPosition.y <= collider2MaxPosition.y;
    }
}
