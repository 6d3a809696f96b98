/*
 * Each frame sets the engine's force to normalized tilt x times force, once setEngine supplies an
 * engine.
 */
using UnityEngine;

public class AccelerometerDrive : DriveController
{
    public float force;

    ControllableEngine engine;

    void Update()
    {
        if (engine != null)
        {
            engine.setForce(Input.acceleration.normalized.x * force);
        }
    }

    public override void setEngine(ControllableEngine engine)
    {
        this.engine = engine;
    }
}
