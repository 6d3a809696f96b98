/*
 * Forwards 2D collision enter, stay and exit messages to UnityEvents that receive this GameObject
 * and the collision. Each event is raised only when the other collider passes the tag and
 * Transform filters inherited from ColliderCallbackInterface.
 */
using UnityEngine;
using UnityEngine.Events;
public class CollisionCallback2D : ColliderCallbackInterface
{
    public CollisionEvent2D onCollisionEnter = new CollisionEvent2D();
    public CollisionEvent2D onCollisionStay = new CollisionEvent2D();
    public CollisionEvent2D onCollisionExit = new CollisionEvent2D();

    void OnCollisionEnter2D(Collision2D coll)
    {
        // coll.collider is the incoming collider, so the filters are applied to the other object,
        // not this one.
        if (ComponentCallbackFunction.isInvokable(this, coll.collider))
            onCollisionEnter.Invoke(gameObject, coll);
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll.collider))
            onCollisionStay.Invoke(gameObject, coll);
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll.collider))
            onCollisionExit.Invoke(gameObject, coll);
    }

    public class CollisionEvent2D : UnityEvent<GameObject, Collision2D>
    {

    }
}
