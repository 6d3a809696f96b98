/*
 * Saves and restores the layout of a transform's direct children. Each child's anchored position,
 * scale, rotation and name are captured. On restore, a name that matches a catalogue item spawns a
 * fresh prefab, while any other name reuses an existing child with that name. Restoring also
 * scales the mass of every Rigidbody2D by the change in area.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UMFunction {

	[System.Serializable]
	public class TransformProperties{
		public Vector2 position;
		public Vector2 scale;
		public Quaternion rotation;
		public string name;
	
		public TransformProperties(Transform transform){
			// Each child needs a RectTransform, and the position saved is the anchored one, not
			// the world position.
			this.position = transform.GetComponent<RectTransform>().anchoredPosition;
			this.scale = transform.localScale;
			this.rotation = transform.localRotation;
			this.name = transform.name;
		}

		public void applyProperties(Transform transform){

			// Hide change mass lag, so I move change mass code into here

			float changeMassRatio = (scale.x*scale.y)/(transform.localScale.x*transform.localScale.y);

			foreach(Rigidbody2D rigidbody in transform.GetComponentsInChildren<Rigidbody2D>(true)){
				rigidbody.mass *= changeMassRatio;
			}

			// ------------------------------------
			transform.GetComponent<RectTransform>().anchoredPosition = position;
			transform.localScale = scale;
			transform.localRotation = rotation;
		}
	}

	public class TransformsProperties{
		public TransformProperties[] list;
		public bool inWater;
		public TransformsProperties(Transform transform){
			List<TransformProperties> list = new List<TransformProperties>();
			// Only direct children are recorded, in sibling order.
			foreach(Transform child in transform){
				list.Add(new TransformProperties(child));
			}
			this.list = list.ToArray();
		}
	}

	public static void TransformsPropertiesToTransform(Transform transform,TransformsProperties transformsProperties,ItemPane.Item[] items){
		foreach(TransformProperties tp in transformsProperties.list){
			ItemPane.Item itemGot = findName(tp.name,items);
			if(itemGot == null){
				// Find with a plain name searches direct children only. A name found nowhere is
				// logged and skipped.
				Transform existing = transform.Find(tp.name);
				if(existing != null){
					tp.applyProperties(existing);
				}else{
					Debug.Log("notfound "+tp.name);
				}
			}else{
				Transform instantiate = UniGOFunc.Instantiate(itemGot.prefab,transform);
				// The clone takes the prefab's name so that a later snapshot records a name
				// findName matches again.
				instantiate.name = itemGot.prefab.name;
				tp.applyProperties(instantiate);
			}
		}
	}

	private static ItemPane.Item findName(string name,ItemPane.Item[] list){
		foreach(ItemPane.Item item in list){
			// The match ignores case, and the first catalogue entry with that name wins.
			if(item.prefab.name.Equals(name,System.StringComparison.OrdinalIgnoreCase)){
				return item;
			}
		}
		return null;
	}

}
