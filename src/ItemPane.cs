/*
 * Holds an item panel driven by an Animator, plus a shared catalogue of items. Each item pairs a
 * Sprite and a Transform prefab, both loaded from Resources under one name. show and hide only set
 * the Animator's show flag. forceHide and forceShow switch every UMItemView child off or on,
 * inactive ones included, and forceHide also deactivates the first GuideController found. The
 * overlap helpers test a world point against rects in each rect's local space.
 */
using UnityEngine;

public class ItemPane : MonoBehaviour {

	[System.Serializable]
	public class Item{
		public Sprite texture;
		public Transform prefab;
		
		public Item(Sprite texture,Transform prefab){
			this.texture = texture;
			this.prefab = prefab;
		}

		/// <summary>
		/// Both assets load from the same resource path; an asset of the other type comes back
		/// null.
		/// </summary>
		public Item(string name,bool toogle = false){
			this.texture = Resources.Load(name,typeof(Sprite)) as Sprite;
			this.prefab = Resources.Load(name,typeof(Transform)) as Transform;
		}
	}

	public Transform destination;

	private Animator anim;
	private RectTransform itemsView;
	// this is preload values is for optimization game
	// just get to this.items to access items list
	// preload will be initialize when get to this.itmes first time
	private static Item[] _items;
	/// <summary>
	/// The catalogue is built on first access and shared by all panes, so its seven entries load
	/// only once.
	/// </summary>
	public static Item[] items{
		get{
			if(_items == null){
				_items = new Item[]{new Item("UMSquare"),new Item("UMTriangle"),new Item("UMCircle"),
										new Item("UMSquare_Body"),new Item("UMTriangle_Body"),new Item("UMCircle_Body"),
										new Item("UMQuaLac",false) };
			}
			return _items;	
		}
	}

	void Awake(){
		anim = GetComponent<Animator>();
		// Awake throws if there is no child named Items that has a RectTransform.
		itemsView = transform.Find("Items").GetComponent<RectTransform>();
	}

	public void show(){
		anim.SetBool("show",true);
	}

	public void hide(){
		anim.SetBool("show",false);
	}
	// When game complete.
	// make it disable when it's show up
	private void forceHide(){
		foreach(UMItemView UMItemView in GetComponentsInChildren<UMItemView>(true)){
			UMItemView.gameObject.SetActive(false);
		}
		GuideController guideController = FindObjectOfType<GuideController>();
		if(guideController != null){
			guideController.gameObject.SetActive(false);
		}
	}

	// When Retry of the game
	private void forceShow(){
		foreach(UMItemView UMItemView in GetComponentsInChildren<UMItemView>(true)){
			UMItemView.gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// Returns the first rect, in array order, that contains the point, or null when none does.
	/// </summary>
	private RectTransform getOverlapPoint(Vector2 point,RectTransform[] rectTransforms){
		foreach(RectTransform rectTransform in rectTransforms){
			if(isOverlapPoint(point,rectTransform)){
				return rectTransform;
			}
		}
		return null;
	}

	
	private bool isOverlapPoint(Vector2 point,RectTransform rectTransform){
		// The point is converted into the rect's local space before the test, because
		// Rect.Contains works in that space.
		return rectTransform.rect.Contains(rectTransform.InverseTransformPoint(point));
	}

	private Vector2 mouseLocalPosition(Transform origin){
		return origin.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}


}
