using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This class contains the OnTriggerEnter2D/OnTriggerExit2D functions and calls the given
/// callbacks when OnTriggerEnter2D/OnTriggerExit2D happens.
/// </summary>
public class Trigger2DEnterExitCallback : MonoBehaviour
{
    /// <summary>
    /// Function to be called when OnTriggerEnter2D happens.
    /// </summary>
    public TriggerEvent onTriggerEnter2D = new TriggerEvent();

    /// <summary>
    /// Function to be called when OnTriggerExit2D happens.
    /// </summary>
    public TriggerEvent onTriggerExit2D = new TriggerEvent();

    /// <summary>
    /// Unity only sends these when one side has a Rigidbody2D and a collider is a trigger.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        onTriggerEnter2D.Invoke(collision);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        onTriggerExit2D.Invoke(collision);
    }

    /// <summary>
    /// Unity serializes this non-generic subclass, so the events can be set in the Inspector.
    /// </summary>
    [Serializable]
    public class TriggerEvent : UnityEvent<Collider2D> { }
}
