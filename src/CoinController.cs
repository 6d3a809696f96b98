using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin label of a level. addedCoin is what the saved total gained since the level began.
/// </summary>
public class CoinController : MonoBehaviour {

	private int startCoin;
	private TextValueCountTo valueCount;

	public int currentCoin {
		get { return GamePref.getCoin(); }
	}

	public int addedCoin {
		get { return GamePref.getCoin() - startCoin; }
	}

	void Awake () {
		startCoin = GamePref.getCoin();
		Text label = GetComponentInChildren<Text>();
		label.text = startCoin + "";
		valueCount = label.gameObject.AddComponent<TextValueCountTo>();
	}

	public void updateUI(float delay, float duration){
		valueCount.newValueTo(GamePref.getCoin(), duration, delay);
	}
}
