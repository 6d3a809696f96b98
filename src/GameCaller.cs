/*
 * Holds two scene-wide events that carry a float, used as a delay in seconds, for example
 * gameOver.Invoke(1.5f).
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class GameCaller : MonoBehaviour {
	[System.Serializable]
	public class GameCallerEvent : UnityEvent<float>{}
	public GameCallerEvent gameComplete = new GameCallerEvent ();
	public GameCallerEvent gameOver = new GameCallerEvent ();
}
