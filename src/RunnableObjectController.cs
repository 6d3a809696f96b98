using UnityEngine;

/// <summary>
/// Keeps a snapshot of its object's position, rotation and velocity.
/// </summary>
public class RunnableObjectController : MonoBehaviour
{
    private Vector3 savedPosition;
    private Quaternion savedRotation;
    private Vector2 savedVelocity;

    public void saveStatus()
    {
        savedPosition = transform.position;
        savedRotation = transform.rotation;
        savedVelocity = GetComponent<Rigidbody2D>().velocity;
    }
}
