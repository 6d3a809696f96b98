/*
 * Forwards Unity's 2D collision enter, stay and exit messages to three UnityEvents, unfiltered,
 * passing the Collision2D.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollisionCallback : MonoBehaviour
{
    public Collision2DEvent onEnter = new Collision2DEvent();
    public Collision2DEvent onStay = new Collision2DEvent();
    public Collision2DEvent onExit = new Collision2DEvent();

    void OnCollisionEnter2D(Collision2D collision)
    {
        onEnter.Invoke(collision);
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        onStay.Invoke(collision);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        onExit.Invoke(collision);
    }

    /// <summary>
    /// Marked Serializable so the generic event can be shown and wired in the inspector.
    /// </summary>
    [System.Serializable]
    public class Collision2DEvent : UnityEvent<Collision2D>
    {
    }
}
