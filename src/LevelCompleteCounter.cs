using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// On-screen countdown before a level is decided. Count() starts it and it then runs on its own;
/// stopCount() cancels and resets it. A finished count stays finished until stopCount().
/// </summary>
public class LevelCompleteCounter : MonoBehaviour {
	public float countTime = 3;
	public UnityEvent onCounterComplete = new UnityEvent();

	private bool counting;
	private bool completed;
	private float remaining;
	private Text label;

	void Awake () {
		label = GetComponentInChildren<Text>(true);
		showLabel(false);
	}

	void Update () {
		if (!counting)
			return;

		remaining -= Time.deltaTime;
		if (remaining > 0) {
			label.text = Mathf.CeilToInt(remaining) + "";
			return;
		}

		counting = false;
		completed = true;
		showLabel(false);
		onCounterComplete.Invoke();
	}

	public void Count () {
		if (counting || completed)
			return;

		counting = true;
		remaining = countTime;
		label.text = Mathf.CeilToInt(remaining) + "";
		showLabel(true);
	}

	public void stopCount () {
		counting = false;
		completed = false;
		showLabel(false);
	}

	void showLabel (bool show) {
		// Only the label is hidden; this object stays active so that Update keeps running.
		if (label.gameObject != gameObject)
			label.gameObject.SetActive(show);
		else
			label.enabled = show;
	}
}
