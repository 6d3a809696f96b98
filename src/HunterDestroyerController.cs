/*
 * Makes each listed transform into a hazard for hunters. On Start it reuses or adds collision and
 * trigger callback components on each one, subscribes to their enter events, switches all of its
 * Collider2Ds to triggers and retags it. Collision enters are routed into the trigger handler.
 * When the other object has a HunterController on itself or a parent, that hunter is deactivated
 * and the destroyer animation is played at its position.
 */
using UnityEngine;

public class HunterDestroyerController : MonoBehaviour
{
    HunterDestroyerAnimation animation;
    public Transform[] colliders;

    private void Start()
    {
        this.animation = this.transform.GetComponentInChildren<HunterDestroyerAnimation>(true);

        foreach (Transform tf in this.colliders)
        {
            // A callback component already present is reused; the listener is added either way.
            CollisionEnterExitCallback2D collisionCallback2D = tf.GetComponent<CollisionEnterExitCallback2D>();
            if (collisionCallback2D == null)
            {
                collisionCallback2D = tf.gameObject.AddComponent<CollisionEnterExitCallback2D>();
            }
            collisionCallback2D.onCollisionEnter.AddListener(this.collisionEnter2D);

            Trigger2DEnterExitCallback callback2D = tf.GetComponent<Trigger2DEnterExitCallback>();
            if (callback2D == null)
            {
                callback2D = tf.gameObject.AddComponent<Trigger2DEnterExitCallback>();
            }
            callback2D.onTriggerEnter2D.AddListener(this.triggerEnter2D);

            foreach(Collider2D collider2D in tf.GetComponents<Collider2D>())
                collider2D.isTrigger = true;

            tf.tag = "Reset button";
        }
    }

    private void collisionEnter2D(GameObject gameObject, Collision2D collision)
    {
        // In Collision2D, collider is the other object's collider, which is the same thing a
        // trigger callback receives.
        this.triggerEnter2D(collision.collider);
    }

    private void triggerEnter2D(Collider2D coll)
    {
        // GetComponentInParent searches upward, so touching any child collider of a hunter counts
        // as touching the hunter.
        HunterController hunterController = coll.gameObject.GetComponentInParent<HunterController>();
        // A hunter that an earlier contact has already deactivated is skipped, so the animation
        // plays once per deactivation even when several colliders touch it.
        if (hunterController != null && hunterController.gameObject.activeSelf)
        {
            hunterController.gameObject.SetActive(false);

            this.animation.animate(hunterController.transform.position);
        }
    }

    private void collisionStay2D(GameObject gameObject, Collision2D collision)
    {
    }

    private void collisionExit2D(GameObject gameObject, Collision2D collision)
    {
    }
}
