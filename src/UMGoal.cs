/*
 * Counts tagged objects that are fully inside this goal and drives a level-complete counter from
 * that count. A TriggerCallback2DCompletelyInside added in Awake reports enters and exits. While
 * at least one hunter is inside, the animator's Goaled flag is set and the counter runs; when the
 * last one leaves, the counter stops. When the count completes, it fires the scene's GameCaller
 * gameComplete event.
 */
using UnityEngine;
using UnityEngine.Events;

public class UMGoal : MonoBehaviour {

	public string[] huntersTag;
	private LevelCompleteCounter counter;
	private Animator anim;
	private int goaled;

	// Use this for initialization
	void Awake () {
		TriggerCallback2DCompletelyInside triggerCallback2DCompletelyInside = gameObject.AddComponent<TriggerCallback2DCompletelyInside>();
		// huntersTag is read here, so it must be assigned before Awake, for example in the
		// inspector.
		triggerCallback2DCompletelyInside.acceptTags = huntersTag;
		triggerCallback2DCompletelyInside.onTriggerEnter.AddListener(TriggerEnter);
		triggerCallback2DCompletelyInside.onTriggerExit.AddListener(TriggerExit);

		Transform preload = Resources.Load("NumberCounter", typeof (Transform)) as Transform;
		counter = UniGOFunc.Instantiate(preload,UniGOFunc.uppderCanvas().transform).GetComponent<LevelCompleteCounter>();
		counter.onCounterComplete.AddListener(counterComplete);

		anim = GetComponent<Animator>();
	}

	void TriggerEnter(GameObject gameObject,Collider2D incomming){
		// Enters and exits pair up. With two hunters inside the count is 2, and one leaving keeps
		// the Goaled flag set.
		goaled++;
		updateAnimation();
	}


	private void TriggerExit(GameObject gameObject, Collider2D incomming){
		goaled--;
		updateAnimation();
	}


	private void counterComplete(){
		FindObjectOfType<GameCaller>().gameComplete.Invoke(0f);
	}

	private void updateAnimation(){
		// set Boolean is stronger than set Trigger
		anim.SetBool("Goaled",goaled > 0);

		if(goaled > 0){
			counter.Count();
		}else{
			counter.stopCount();
		}

	}

}
