/*
 * Runs the coin shop panel. A product button starts a purchase, and its success callback adds the
 * coins, refreshes every coin display it can find, and flies a coin animation from the touched
 * button to the panel's coin icon. The label is set at once when the panel opens and counts up
 * after a delay following a purchase. The label's parent is re-sized once the count ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopCoinController : MonoBehaviour {

	private Text coinLabel;
	private Transform coinIcon;
	public CollectedCoinController collectedCoinSimulate;
	public UnityEvent onCoinAdd = new UnityEvent();

	private TextValueCountTo valueCount;
	private Transform lastTouchButton;

    // Use this for initialization
    void Start () {
		// Start must run before addCoin, because addCoin uses coinIcon and valueCount, which are
		// set here.
		coinLabel = transform.Find("Panel/Coins/NumberOfCoins").GetComponent<Text>();
        coinIcon = coinLabel.transform.parent.Find("Icon");
        // The template stays hidden; addCoin makes a clone of it for each purchase.
        collectedCoinSimulate.gameObject.SetActive(false);
        updateCoinUI();
		valueCount = coinLabel.gameObject.AddComponent<TextValueCountTo>();
    }
    
	public void TouchButton(int ID){
		// The button ID is used both as the child index under Panel/Content and as the purchase
		// ID, so button order must match product order.
		lastTouchButton = transform.Find("Panel/Content").GetChild(ID);
		GlobalFunction.IntEvent onBuyMoneySuccess = new GlobalFunction.IntEvent();
		onBuyMoneySuccess.AddListener(addCoin);
		GlobalFunction.purchase(ID,onBuyMoneySuccess);
	}

	public void addCoin(int numberOfCOin){
		GamePref.addCoin(numberOfCOin);
		CoinBoardController coinBoardController = FindObjectOfType(typeof(CoinBoardController)) as CoinBoardController;
		if(coinBoardController != null){
			// The timings are staggered. The board starts after 0.6 s and runs 1.5 s, the level
			// counter starts at once and runs 0.6 s, and this label (duration 1.5, delay 0.6)
			// finishes at 2.1 s.
			coinBoardController.updateUI(0.6f,1.5f);
		}
		CoinController levelCoinController = FindObjectOfType(typeof(CoinController)) as CoinController;
		if(levelCoinController != null){
			levelCoinController.updateUI(0f,0.6f);
		}
		updateCoinUI(1.5f,0.6f);
		onCoinAdd.Invoke();

		CollectedCoinController simmulateController = UniGOFunc.Instantiate(collectedCoinSimulate.transform,transform).GetComponent<CollectedCoinController>();
		Transform fromImage = lastTouchButton.Find("Preview/Icon"); // icon is at the middle of button
		simmulateController.collectedCoinAnimation(simmulateController.transform,fromImage,coinIcon,1.2f,0.4f,0.7f,true);
	}
		
	private void updateCoinUI(float duration = 0f,float delay = 0f){
		if(coinLabel == null){
			return;
		}
		if(duration != 0f){
			valueCount.newValueTo(GamePref.getCoin(),duration,delay);
			// The parent's width is set again after duration plus delay, for example 2.1 s, once
			// the counted text has reached its final value.
			StartCoroutine(updateCoinLabelSize(duration + delay));
		}else{
			coinLabel.text = GamePref.getCoin()+"";
			coinLabel.transform.parent.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, 0f);
		}
	}

	IEnumerator updateCoinLabelSize(float delay){
		yield return new WaitForSeconds(delay);
		coinLabel.transform.parent.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, 0f);
	}

	public void close(){
		gameObject.SetActive(false);
	}

	public void show(){

		updateCoinUI(0f,0f);
		gameObject.SetActive(true);
		Animation animation = GetComponent<Animation>();
		// Rewinding to time 0 makes the opening animation replay from the start on every show.
		animation["Anim"].normalizedTime = 0;
		animation.Play("Anim");
	}
}
