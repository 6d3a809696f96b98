/*
 * MonoBehaviour base exposing an initialized flag and a zero delay to derived classes.
 */
using UnityEngine;

public class TransformAction : MonoBehaviour {

	protected bool initialized = false;
	protected float delay = 0f;
}
