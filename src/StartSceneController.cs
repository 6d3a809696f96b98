/*
 * Handles the start menu buttons. Play opens the maps menu through loadMainScene, exit asks for
 * confirmation before quitting, and the video reward, rate and more-games buttons forward to
 * GlobalFunction. The coin shop is created once from the ShopCoins resource and reopened on later
 * presses.
 */
using UnityEngine;
using UnityEngine.Events;

public class StartSceneController : MonoBehaviour {
    private ShopCoinController shopCoin;

    public void Start() {
        GlobalFunction.showAds(true);
    }

    public void PlayButton() {
        SceneSwitch.loadMainScene();
    }

    public void exitButton() {
        UnityEvent onOK = new UnityEvent();
        onOK.AddListener(exitGame);
        
        // The cancel entry carries no event, so only the OK entry calls exitGame.
        transform.Find("Content/AskPanel").GetComponent<AskPanelController>().showPanel(new AskPanelController.ButtonProperties[] { 
            new AskPanelController.ButtonProperties(GameLanguage.gameTexts.getText("gameexitCancel"),null)
            ,new AskPanelController.ButtonProperties(GameLanguage.gameTexts.getText("gameexitOK"),onOK) } 
            ,true,null);
    }

    private void exitGame() {
        Application.Quit();
    }

    public void everyPlayButton() {
        GlobalFunction.IntEvent onFinishListener = new GlobalFunction.IntEvent();
        onFinishListener.AddListener(rewardAdsPerfect);
        GlobalFunction.videoButtonClicked(onFinishListener);
    }

    /// <summary>
    /// A finished reward video credits the given coins. The board then animates at once over 1.5 s
    /// and any level counter over 0.6 s; either display may be absent.
    /// </summary>
    private void rewardAdsPerfect(int numberOfCoin){
        GamePref.addCoin(numberOfCoin);
        CoinBoardController coinBoardController = FindObjectOfType(typeof(CoinBoardController)) as CoinBoardController;
        if(coinBoardController != null){
            coinBoardController.updateUI(0f,1.5f);
        }
        CoinController levelCoinController = FindObjectOfType(typeof(CoinController)) as CoinController;
        if(levelCoinController != null){
            levelCoinController.updateUI(0f,0.6f);
        }
    }
     
    public void shopCoinButton() {
        if(shopCoin == null){
            // Unlike CoinBoardController.showShopCoin, this calls show even when the shop is
            // already open, which restarts its animation.
            shopCoin = UniGOFunc.Instantiate(Resources.Load("ShopCoins",typeof(Transform)) as Transform,UniGOFunc.getParent(transform,typeof(Canvas))).GetComponent<ShopCoinController>();
        }
        shopCoin.show();
    }

    public void rateButton(){
        GlobalFunction.rateButtonClicked();
    }

    public void moreGameButton(){
        GlobalFunction.moreGameClicked();
    }


}
