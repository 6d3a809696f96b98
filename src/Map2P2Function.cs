/*
 * Acts as the per-scene game controller. Awake publishes it through the static instance field.
 * toParent and restart hand scene changes to SceneSwitch, and addStar saves the runnable object's
 * status before counting a star. On its first call only, gameComplete stores any improvement in
 * the star count through GamePref. It then creates a level-complete panel under upperCanvas and
 * fills it with the stars, plus the gained and total coins read from the scene's CoinController.
 */
using UnityEngine;

public class Map2P2Function : MonoBehaviour
{
    public static Map2P2Function instance;
    [System.NonSerialized]
    public int star;
    public LevelCompleteController levelComplete;
    public Canvas upperCanvas;
    /// <summary>
    /// Cleared by the first gameComplete call, which stops later calls from creating a second
    /// panel.
    /// </summary>
    private bool playing = true;

    public RunnableObjectController runnableObject;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
    }

    public void toParent()
    {
        SceneSwitch.loadParentScene();
    }

    public void restart()
    {
        SceneSwitch.loadScene();
    }

    public void gameComplete()
    {
        if (playing == false)
            return;

        this.playing = false;

        // FindObjectOfType expects one CoinController in the scene; the panel shows its addedCoin
        // and currentCoin figures.
        CoinController coinController = FindObjectOfType<CoinController>();
        int gainedCoin = coinController.addedCoin;
        int totalCoin = coinController.currentCoin;

        prefUpdate(star, gainedCoin);

        Transform levelComplete = UniGOFunc.Instantiate(this.levelComplete.transform, this.upperCanvas.transform);
        LevelCompleteController levelCompleteController = levelComplete.GetComponent<LevelCompleteController>();
        // Reads star as it stands now, so stars added after this call are not shown on the panel.
        levelCompleteController.numberOfStar = star;
        Debug.Log("Game complete");
        levelCompleteController.parameters = new LevelCompleteController.LevelComplete_Parameter[]
        {
            new LevelCompleteController.LevelComplete_Parameter(GameLanguage.getText("Map2LCCoinParam"), gainedCoin.ToString()),
            new LevelCompleteController.LevelComplete_Parameter(GameLanguage.getText("Map2LCTotalCoinparam"), totalCoin.ToString())
        };
    }

    private void prefUpdate(int starNumber, int coinNumber)
    {
        // Mathf.Max clamps a negative stored value to 0 before the stars are compared.
        int currentLevelStar = Mathf.Max(GamePref.getStarPerLevel(GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID), 0);

        // Only the difference is added, so the stored total never drops. For example, stored 1 and
        // new 3 adds 2; stored 3 and new 3 adds 0; stored 3 and new 2 adds nothing.
        if (currentLevelStar <= starNumber)
        {
            GamePref.addStar(GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID, starNumber - currentLevelStar);
        }
    }

    public void addStar()
    {
        // Status is saved before the counter is incremented.
        runnableObject.saveStatus();
        this.star++;
    }
}
