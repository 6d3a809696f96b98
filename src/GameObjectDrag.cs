using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Makes the object follow the mouse or touch while the button is held; on release it returns to
/// its old parent, fires onComplete and removes itself.
/// </summary>
public class GameObjectDrag : MonoBehaviour {

	public bool collidable;
	public UnityEvent onComplete = new UnityEvent();
	public Vector2 offset = new Vector2(0f,0f);
	private Transform parent;
	// Use this for initialization
	void Start () {
		// Positioned before reparenting so it does not show for a frame at the old spot.
		updateByMousePosition();
		this.parent = transform.parent;
		// Moved under the canvas while dragging so it draws above its old parent's siblings.
		transform.SetParent(GetComponentInParent<Canvas>().transform);

	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButton(0)){
			updateByMousePosition();
		}else{
			transform.SetParent(this.parent);
			onComplete.Invoke();
			Destroy(this);
		}
	}

	private void updateByMousePosition(){
		Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Keeps its own z, so only x and y follow the pointer.
		transform.position = new Vector3(pos.x,pos.y,transform.position.z) + new Vector3(offset.x,offset.y);
	}

}
