/*
 * Base for input controllers; setEngine hands over the engine to drive.
 */
using UnityEngine;

public abstract class DriveController :MonoBehaviour {
    public abstract void setEngine(ControllableEngine engine);
    
}
