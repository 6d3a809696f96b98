/*
 * Builds the current level from its saved JSON when the scene wakes, with a water variant. The
 * content is read from the official or the pre store according to useOffical; when its properties
 * mark the level as in water, named children and item prefabs are swapped for their replacers, the
 * level is built with that item list, and a water object is added.
 */
using UnityEngine;

public class UMLevelInitializer : MonoBehaviour {

	[System.Serializable]
	public class ReplaceObject
	{
		public string objName;
		public Transform replacer;
	}
	public static bool useOffical = true;
	[SerializeField]
	public ReplaceObject[] waterReplacers;
	public RectTransform water;
	void Awake ()
	{
		int id = UMSceneSwitch.currentID;
		string content = useOffical ? UMPref.loadLevelContent(id) : UMPref.loadLevelPreContent(id);
		// An empty content, such as a level not saved yet, gives no properties and builds nothing.
		UMFunction.TransformsProperties prop =  JsonUtility.FromJson<UMFunction.TransformsProperties>(content);
		if(prop != null && prop.inWater)
		{
			// The children are copied out first because each replacement is added under the same
			// parent, and a loop over the live list would also visit the new copies.
			Transform[] childs = new Transform[transform.childCount];
			for(int i = 0; i<childs.Length; i++)
			{
				childs[i] = transform.GetChild(i);
			}
			for(int i=0; i<childs.Length; i++)
			{
				Transform child = childs[i];
				ReplaceObject replace = getReplaceObject(child.name,waterReplacers);
				if(replace != null)
				{
					Transform newObj = UniGOFunc.Instantiate(replace.replacer,transform);
					// The copy takes the old child's index and name, so ordering and lookups by
					// name stay as before.
					newObj.SetSiblingIndex(child.GetSiblingIndex());
					newObj.name = child.name;
					Destroy(child.gameObject);
				}
			}
		}

		//Level Initializer가 수정한 아이템목록
		ItemPane.Item[] customItemList = ItemPane.items;
		if(prop != null && prop.inWater)
		{
			customItemList = new ItemPane.Item[ItemPane.items.Length];
			for(int i=0; i<ItemPane.items.Length; i++)
			{
				ReplaceObject replace = getReplaceObject(ItemPane.items[i].prefab.name,waterReplacers);
				// Textures are kept and only prefabs that have a matching replacer are swapped.
				customItemList[i] = new ItemPane.Item(ItemPane.items[i].texture, replace == null ? ItemPane.items[i].prefab : replace.replacer);
			}
		}

		if(content != null && content.Trim().Length != 0)
			UMFunction.TransformsPropertiesToTransform(transform, prop, customItemList);
		if(prop != null && prop.inWater)
			UniGOFunc.Instantiate(water,transform);
	}
	private ReplaceObject getReplaceObject(string name, ReplaceObject[] list)
	{
		// Names must match exactly; the first match wins and null means no replacement.
		foreach(ReplaceObject obj in list)
		{
			if(name.Equals(obj.objName))
				return obj;
		}
		return null;
	}
}
