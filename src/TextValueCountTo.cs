using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Counts the number shown by the Text on this object to a new value. It runs on unscaled time, so
/// it also counts while the level is paused.
/// </summary>
public class TextValueCountTo : MonoBehaviour {

	public void newValueTo(int value, float duration, float delay){
		// A new target replaces a count still running.
		StopAllCoroutines();
		StartCoroutine(countTo(value, duration, delay));
	}

	IEnumerator countTo(int value, float duration, float delay){
		float waited = 0;
		while(waited < delay){
			yield return null;
			waited += Time.unscaledDeltaTime;
		}

		Text text = GetComponent<Text>();
		int from;
		int.TryParse(text.text, out from);

		float elapsed = 0;
		while(elapsed < duration){
			text.text = Mathf.RoundToInt(Mathf.Lerp(from, value, elapsed / duration)) + "";
			yield return null;
			elapsed += Time.unscaledDeltaTime;
		}
		text.text = value + "";
	}
}
