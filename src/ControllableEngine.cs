/*
 * Base for engines driven by a DriveController through a signed setForce.
 */
using UnityEngine;

public abstract class ControllableEngine : MonoBehaviour {
  
    public abstract void setForce(float force);



}
