using UnityEngine;

/// <summary>
/// The level's engine: pushes its body along x with the force the drive controllers ask for.
/// </summary>
public class EngineController : ControllableEngine
{
    private Rigidbody2D body;

    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        foreach (DriveController drive in FindObjectsOfType<DriveController>())
        {
            drive.setEngine(this);
        }
    }

    public override void setForce(float force)
    {
        body.AddForce(new Vector2(force, 0));
    }
}
