/*
 * Shows the saved coin total on a child Text and opens a coin shop panel when asked. Awake writes
 * the total at once. Start then adds a TextValueCountTo to that same Text, so updateUI animates
 * toward the stored total only after Start has run and does nothing before then.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinBoardController : MonoBehaviour {

	private ShopCoinController shopCoin;
	private TextValueCountTo valueCount;

	// Use this for initialization
	void Awake () {
		transform.GetComponentInChildren<Text>().text = GamePref.getCoin()+"";
	}

	void Start () {
		valueCount = transform.GetComponentInChildren<Text>().gameObject.AddComponent<TextValueCountTo>();
	}

	public void updateUI(float delay,float duration = 1.5f){
		if(valueCount != null){
			valueCount.newValueTo(GamePref.getCoin(),duration,delay);
		}
	}
		
	public void showShopCoin(){
		// The shop is built on first use from the ShopCoins resource, under the Canvas parent that
		// UniGOFunc.getParent finds, and is reused after that. A shop that is already visible is
		// left as it is.
		if(shopCoin == null){
			Transform preload = Resources.Load("ShopCoins", typeof (Transform)) as Transform;
			Transform canvas = UniGOFunc.getParent(transform,typeof(Canvas));
			shopCoin = UniGOFunc.Instantiate(preload,canvas).GetComponent<ShopCoinController>();
		}

		if(shopCoin.gameObject.activeSelf){
			return;
		}

		shopCoin.show();
	}

}
