/*
 * Forwards 2D collision enter and exit messages to UnityEvents that get this GameObject and the
 * collision. Each event is raised only when the other collider passes the inherited tag and
 * Transform filters.
 */
using UnityEngine;
using UnityEngine.Events;
public class CollisionEnterExitCallback2D : ColliderCallbackInterface
{
    public CollisionEvent2D onCollisionEnter = new CollisionEvent2D();
    public CollisionEvent2D onCollisionExit = new CollisionEvent2D();

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll.collider))
            onCollisionEnter.Invoke(gameObject, coll);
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
