/*
 * Raises enter, stay and exit events based on whether the other collider's bounds lie strictly
 * inside this object's trigger bounds, not on first physical overlap. Every filtered trigger
 * message reruns the bounds test. insideColliders records which colliders are currently inside, so
 * each collider gets one enter when it fits, stays while it fits, and one exit when it no longer
 * does.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class TriggerCallback2DCompletelyInside : ColliderCallbackInterface
{
    public TriggerEvent2D onTriggerEnter = new TriggerEvent2D();
    public TriggerEvent2D onTriggerStay = new TriggerEvent2D();
    public TriggerEvent2D onTriggerExit = new TriggerEvent2D();

    Collider2D thisCollider;
    List<Collider2D> insideColliders = new List<Collider2D>();

    void Awake()
    {
        // Caches the first Collider2D on this object that has isTrigger set, or null when there is
        // none.
        thisCollider = trigger();
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll))
            checkingCollider(coll);
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll))
            checkingCollider(coll);
    }

    /// <summary>
    /// The exit message runs the same check, so onTriggerExit fires only for a collider that was
    /// recorded as inside.
    /// </summary>
    void OnTriggerExit2D(Collider2D coll)
    {
        if (ComponentCallbackFunction.isInvokable(this, coll))
            checkingCollider(coll);
    }

    void checkingCollider(Collider2D coll)
    {
        if (isCompletelyOverlap(thisCollider.bounds, coll.bounds))
            addCollider(coll);
        else
            removeCollider(coll);
    }

    /// <summary>
    /// The first call for a collider raises enter and records it; later calls raise stay.
    /// </summary>
    void addCollider(Collider2D coll)
    {
        if (insideColliders.Contains(coll))
            onTriggerStay.Invoke(gameObject, coll);
        else
        {
            onTriggerEnter.Invoke(gameObject, coll);
            insideColliders.Add(coll);
        }
    }

    /// <summary>
    /// A collider that was never recorded as inside raises nothing.
    /// </summary>
    void removeCollider(Collider2D coll)
    {
        if (insideColliders.Contains(coll))
        {
            onTriggerExit.Invoke(gameObject, coll);
            insideColliders.Remove(coll);
        }
    }

    /// <summary>
    /// Unlike trigger(), the loop runs to the end, so the last trigger collider's bounds are
    /// returned; with none, an empty Bounds at the origin is returned.
    /// </summary>
    Bounds triggerBounds()
    {
        Collider2D collider = null;
        foreach (var col in GetComponents<Collider2D>())
        {
            if (col.isTrigger)
                collider = col;
        }
        if (collider != null)
            return collider.bounds;
        else
            return new Bounds();
    }

    Collider2D trigger()
    {
        foreach (var col in GetComponents<Collider2D>())
        {
            if (col.isTrigger)
                return col;
        }
        return null;
    }

    /// <summary>
    /// The comparisons are strict, so touching an edge counts as outside: container x 0..10 with
    /// param x 0..5 gives false.
    /// </summary>
    bool isCompletelyOverlap(Bounds container, Bounds param)
    {
        return container.min.x < param.min.x &&
        container.min.y < param.min.y &&
        container.max.x > param.max.x &&
        container.max.y > param.max.y;
    }

    public class TriggerEvent2D : UnityEvent<GameObject, Collider2D>
    {

    }
}
