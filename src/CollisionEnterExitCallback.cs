/*
 * Forwards only Unity's 2D collision enter and exit messages to two UnityEvents, unfiltered,
 * passing the Collision2D.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollisionEnterExitCallback : MonoBehaviour
{
    public Collision2DEvent onEnter = new Collision2DEvent();
    public Collision2DEvent onExit = new Collision2DEvent();

    void OnCollisionEnter2D(Collision2D collision)
    {
        onEnter.Invoke(collision);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        onExit.Invoke(collision);
    }

    [System.Serializable]
    public class Collision2DEvent : UnityEvent<Collision2D>
    {
    }
}
