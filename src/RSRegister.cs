/*
 * Registers a RectTransform as a selectable target of the scene's first found RectangleScaler at
 * Awake unless notForUse is set, and lets other code select it through beUnderControl.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RSRegister : MonoBehaviour
{
	private RectangleScaler rectScaler;
	public RectTransform rectTransform;
	public bool notForUse;
	public bool deletable = true;
	public bool scalable = true;
	private void Awake()
	{
		rectScaler = FindObjectOfType<RectangleScaler>();
		rectTransform = GetComponent<RectTransform>();
		if (!notForUse)
		{
			if (rectScaler != null)
				rectScaler.underControllables.Add(this);
		}
		else
			rectScaler = null;
	}
	public void beUnderControl()
	{
		if (notForUse || rectScaler == null)
			return;
		else
			rectScaler.setUnderControl(this);
	}
}
