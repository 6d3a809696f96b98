/*
 * Decides each frame whether a level is won or lost, based on characters registered through
 * addAsSatisfyCharacter and addAsFailableCharacter. Update checks for game over first. While the
 * win condition holds it adds up time and runs the counter, and once countTime is reached it calls
 * gameComplete; any frame without the condition resets the timer. gameComplete and gameBreak share
 * the gameCompleted guard, so only one of them ever acts. Each builds a LevelCompleteController
 * panel under upperCanvas and destroys this object. On a win, the goal's wood count sets the stars
 * and any bonus coins.
 */
using UnityEngine;

public class Map3_GameStateController : MonoBehaviour
{
    public float countTime;
    private float currentCount;

    /// <summary>
    /// Set by whichever of gameComplete or gameBreak runs first; the other then returns at once.
    /// </summary>
    private bool gameCompleted = false;

    private RectTransform canvas;
    
    /// <summary>
    /// Starts as an empty array rather than null so the append methods can read Length on the first
    /// call.
    /// </summary>
    private CharacterInterface[] satisfyCharacters = new CharacterInterface[0];
    private CharacterInterface[] failableCharacter = new CharacterInterface[0];

    public RectTransform upperCanvas;
    public Transform levelComplete;

    public LevelCompleteCounter counter;



    void Start()
    {
        this.canvas = UniGOFunc.getParent(this.transform, typeof(Canvas)).GetComponent<RectTransform>();
        // Logs an analytics event naming the current map and level each time the scene starts.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("playing map " + GameGlobalEnviroment.mapID + " : level " + GameGlobalEnviroment.levelID);
    }
    void Update()
    {
        // Game over is checked first. Destroy takes effect only at the end of the frame, so the
        // rest of Update still runs, but the shared gameCompleted guard keeps gameComplete from
        // acting in the same frame.
        if (this.isAvailableForGameOver())
        {
            this.gameBreak();
        }

        if (this.isAvailableForGameComplete())
        {
            // The condition must hold for countTime seconds without a break; for example, with
            // countTime 3, a single frame without it sends the timer back to 0.
            this.currentCount += Time.deltaTime;

            this.counter.Count();

            if (this.currentCount >= this.countTime)
            {
                this.gameComplete();
            }
        }
        else
        {
            this.counter.stopCount();
            this.currentCount = 0;
        }
    }
    void gameComplete()
    {
        if (this.gameCompleted)
            return;

        // The coin controller is found by the object name "CoinManager".
        CoinController coinController = GameObject.Find("CoinManager").GetComponent<CoinController>();

        this.gameCompleted = true;
        Map3_GameCompleteParameter parameter = getCurrentParameter();

        int gainedCoin = parameter.collectedCoint;
        // The total shown is the controller's current coins plus the wood bonus; that bonus is
        // written to GamePref by prefUpdate.
        int totalCoin = coinController.currentCoin + gainedCoin;

        prefUpdate(parameter.numberOfStar, gainedCoin);

        Transform levelComplete = UniGOFunc.Instantiate(this.levelComplete, this.upperCanvas);
        LevelCompleteController levelCompleteController = levelComplete.GetComponent<LevelCompleteController>();
        GameSceneList.MapInformation mapInformation = GameSceneList.mapsInformation[GameGlobalEnviroment.mapID];
        // levelFinish is true for the map's last level index; for example, numberOfLevel 5 and
        // levelID 4 gives true.
        levelCompleteController.levelFinish = GameGlobalEnviroment.levelID >= mapInformation.numberOfLevel - 1;
        levelCompleteController.numberOfStar = parameter.numberOfStar;
        levelCompleteController.parameters = new LevelCompleteController.LevelComplete_Parameter[]
        {
            new LevelCompleteController.LevelComplete_Parameter(GameLanguage.getText("Map3LCWoodParam"), parameter.collectedWood.ToString(), valueColor: "32B000FF"),
            new LevelCompleteController.LevelComplete_Parameter(GameLanguage.getText("Map3LCCoinParam"), gainedCoin.ToString()),
            new LevelCompleteController.LevelComplete_Parameter(GameLanguage.getText("Map3LCTotalCoinParam"), totalCoin.ToString())
        };

        this.counter.stopCount();
        coinController.updateUI(0, 0.6f);
        // Destroying the whole object stops any further Update calls after this frame.
        Destroy(base.gameObject);
    }

    private void prefUpdate(int starNumber, int coinNumber)
    {
        int currentLevelStar = Mathf.Max(GamePref.getStarPerLevel(GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID), 0);

        if (currentLevelStar <= starNumber)
        {
            // Only a higher star count is stored, by adding the difference; for example, a stored
            // 2 and a new 3 adds 1.
            GamePref.addStar(GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID, starNumber - currentLevelStar);
        }
        // Coins are added to GamePref on every win, whether or not the star count improved.
        GamePref.addCoin(coinNumber);
    }

    private Map3_GameCompleteParameter getCurrentParameter()
    {
        Map3_GoalController goal = FindObjectOfType<Map3_GoalController>();
        int star = 0;
        int collectingCoint = 0;
        // Counts hunter characters whose bounds overlap the goal's OwningArea.
        int woodCount = goal.getOwnedObjects();

       // Stars by wood count: under 3 gives 0, 3–5 gives 1, 6–8 gives 2, and 9 or more gives 3.
       // Each piece above 9 adds 10 coins; for example, 12 pieces give 3 stars and 30 coins.
       if (woodCount < 3)
        {
            star = 0;
        }
       else if (woodCount < 6)
        {
            star = 1;
        }
        else if (woodCount < 9)
        {
            star = 2;
        }
        else if (woodCount == 9)
        {
            star = 3;
        }
        else
        {
            star = 3;
            collectingCoint += (woodCount - 9) * 10;
        }

        return new Map3_GameCompleteParameter(star, collectingCoint, woodCount);
    }

    private class Map3_GameCompleteParameter
    {
        public int numberOfStar;
        public int collectedCoint;
        public int collectedWood;

        public Map3_GameCompleteParameter(int numberOfStar, int collectedCoint, int collectedWood)
        {
            this.numberOfStar = numberOfStar;
            this.collectedCoint = collectedCoint;
            this.collectedWood = collectedWood;
        }
    }

    /// <summary>
    /// Shows the losing panel: win is false and stars are 0, gained coins come from the coin
    /// controller's addedCoin, and the total comes from GamePref. Unlike gameComplete, it writes
    /// nothing to GamePref.
    /// </summary>
    void gameBreak()
    {
        if (this.gameCompleted)
            return;

        this.gameCompleted = true;

        CoinController coinController = GameObject.Find("CoinManager").GetComponent<CoinController>();
        // Only the wood count from this result is shown; its stars and bonus coins are ignored.
        Map3_GameCompleteParameter parameter = getCurrentParameter();

        int gainedCoin = coinController.addedCoin;
        int totalCoin = GamePref.getCoin();

        Transform levelComplete = UniGOFunc.Instantiate(this.levelComplete, this.upperCanvas);
        LevelCompleteController levelCompleteController = levelComplete.GetComponent<LevelCompleteController>();
        levelCompleteController.win = false;

        levelCompleteController.numberOfStar = 0;
        levelCompleteController.parameters = new LevelCompleteController.LevelComplete_Parameter[]
        {
            new LevelCompleteController.LevelComplete_Parameter(GameLanguage.getText("Map3LCWoodParam"), parameter.collectedWood.ToString(), valueColor: "32B000FF"),
            new LevelCompleteController.LevelComplete_Parameter(GameLanguage.getText("Map3LCCoinParam"), gainedCoin.ToString()),
            new LevelCompleteController.LevelComplete_Parameter(GameLanguage.getText("Map3LCTotalCoinParam"), totalCoin.ToString())
        };

        this.counter.stopCount();
        Destroy(base.gameObject);
    }

    public bool isAvailableForGameComplete()
    {
        // With no satisfy characters registered the level can never be won.
        if (this.satisfyCharacters == null || this.satisfyCharacters.Length == 0)
        {
            return false;
        }

        //Check if any satisfied character into condition
        bool returnBool = false;
        foreach (CharacterInterface satisfyCharacter in this.satisfyCharacters)
        {
            if (satisfyCharacter.gameObject.activeSelf == false)
                continue;

            if (satisfyCharacter.collisionStatus == CharacterInterface.CharacterStatus.Satisfy)
            {
                returnBool = true;
                break;
            }
        }

        //Check isn't any satisfy character is not idle
        foreach (CharacterInterface satisfyCharacter in this.satisfyCharacters)
        {
            if (satisfyCharacter.gameObject.activeSelf == false)
                continue;

            if (satisfyCharacter.isIdle() == false)
            {
                returnBool = false;
            }
        }

        return returnBool;
    }
    public bool isAvailableForGameOver()
    {
        // With no satisfy characters registered the level never ends this way, even if a failable
        // character has failed.
        if (this.satisfyCharacters == null || this.satisfyCharacters.Length == 0)
        {
            return false;
        }

        //Kiểm tra xem các satisfyCharacter có rơi qua bản màn chơi không, nếu 1 cái rơi qua rồi thì return kiểm tra nếu không thì failableCharacter
        bool returnBool = true;
        if (returnBool)
        {
            foreach (CharacterInterface satisfyCharacter in this.satisfyCharacters)
            {
                // Inactive characters pass this test, so the check holds when every active satisfy
                // character is at or below its idleMinY.
                if (satisfyCharacter.transform.position.y > satisfyCharacter.idleMinY && satisfyCharacter.gameObject.activeSelf)
                {
                    returnBool = false;
                    break;
                }
            }
        }

        //Kiểm tra nếu endPoint có satisfy phải idle
        if (returnBool)
        {
            foreach (CharacterInterface satisfyCharacter in this.satisfyCharacters)
            {
                if (satisfyCharacter.gameObject.activeSelf == true && satisfyCharacter.isIdle() == false)
                {
                    returnBool = false;
                }
            }

            // If every active satisfy character is low and idle, this returns true. That includes
            // the case where none of them is active.
            if(returnBool)
                return returnBool;
        }

        if (this.failableCharacter == null || this.failableCharacter.Length == 0)
        {
            return false;
        }

        // Otherwise any failable character in Failed status ends the game, whether it is active or
        // not.
        foreach (CharacterInterface failableCharacter in this.failableCharacter)
        {
            if (failableCharacter.collisionStatus == CharacterInterface.CharacterStatus.Failed)
            {
                return true;
            }
        }

        return false;
    }
    public void addAsSatisfyCharacter(CharacterInterface character)
    {
        if (character == null)
            return;

        // Appends by copying into an array one element longer. Null is ignored, but the same
        // character can be added more than once.
        CharacterInterface[] _satisfyCharacter = new CharacterInterface[this.satisfyCharacters.Length + 1];

        for (int index = 0; index < this.satisfyCharacters.Length; index++)
        {
            _satisfyCharacter[index] = this.satisfyCharacters[index];
        }
        _satisfyCharacter[_satisfyCharacter.Length - 1] = character;

        this.satisfyCharacters = _satisfyCharacter;
    }
    public void addAsFailableCharacter(CharacterInterface character)
    {
        if (character == null)
            return;

        CharacterInterface[] _failableCharacter = new CharacterInterface[this.failableCharacter.Length + 1];

        for (int index = 0; index < this.failableCharacter.Length; index++)
        {
            _failableCharacter[index] = this.failableCharacter[index];
        }
        _failableCharacter[_failableCharacter.Length - 1] = character;

        this.failableCharacter = _failableCharacter;
    }

    public void shareButton()
    {
        NativeShare nativeShare = FindObjectOfType<NativeShare>();
        if (nativeShare != null)
        {
            // The screenshot is shared only if a NativeShare component exists in the scene, but
            // clickedShareOnGamePlay_Map3 is called either way.
            nativeShare.ShareScreenshotWithText("Brain it on Physics Boxs ! Please help me pass this level...");
        }
        GlobalFunction.clickedShareOnGamePlay_Map3();
    }
}
