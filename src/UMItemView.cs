using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Item button in the panel: pressing it spawns the prefab and starts dragging it.
/// </summary>
public class UMItemView : MonoBehaviour {

	public Transform prefab;

	[System.NonSerialized]
	public RectTransform rectTransform;
	
	private Image image;
	// Use this for initialization
	void Awake ()
	{
		rectTransform = GetComponent<RectTransform>();

		RectangleScaler.addEventTrigger(gameObject,EventTriggerType.PointerDown,pointerClicked);
		
		image = GetComponent<Image>();
	}
	

	
	public void pointerClicked(){
		ItemPane itemPane = GetComponentInParent<ItemPane>();
		itemPane.hide();

		// instantiate 
		Transform newItem = UniGOFunc.Instantiate(prefab,itemPane.destination);

		// Change bodyType of all rigidbody of new Instance to static before drage.
		foreach(Rigidbody2D rigidbody in newItem.GetComponentsInChildren<Rigidbody2D>()){
			rigidbody.bodyType = RigidbodyType2D.Static;
		}

		newItem.name = prefab.name;
	
		GameObjectDrag gameObjectDrag = newItem.gameObject.AddComponent<GameObjectDrag>();

		// hide this image for a while
		image.enabled = false;

		// space between mouse and drag object
		// 100 px up
		RectTransform canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		// Converts 100 canvas units into world units, so the offset stays the same on any screen
		// size.
		gameObjectDrag.offset = canvas.TransformVector(new Vector2(0f,100f));

		// Runs on release: shows the button again, puts the piece under control unless it is
		// marked notForUse, and adds collider handling.
		gameObjectDrag.onComplete.AddListener(()=>{
			image.enabled = true;
			RSRegister rsRegister = newItem.GetComponent<RSRegister>();
			if(rsRegister == null){
				rsRegister = newItem.gameObject.AddComponent<RSRegister>();
			}
			if(rsRegister != null && !rsRegister.notForUse){
				rsRegister.beUnderControl();
			}


			newItem.gameObject.AddComponent<ColliderArrangment>();
		});

	}
}
