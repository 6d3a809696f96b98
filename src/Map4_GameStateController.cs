using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Firebase.Analytics;

/// <summary>
/// Decides each frame whether the level ends, from the statuses reported by a GameController it
/// adds to itself. A force status ends the level after 1.5 seconds. A count status runs the
/// LevelCompleteCounter, and when that counter completes the level ends at once, as a win or a loss
/// depending on which status was counted last. GameFinish coroutines show the result on
/// upperCanvas.
/// </summary>
public class Map4_GameStateController : MonoBehaviour {
    GameController affectController;

    public RectTransform upperCanvas;

    LevelCompleteCounter counter;

    GameFinish gameFinish;

    bool gameCompleted;
    bool gameOvered;

    bool countForGameComplete = true;

	void Awake () {
        affectController = gameObject.AddComponent<GameController>();
        
        counter = upperCanvas.Find("LevelCompleteCounter").GetComponent<LevelCompleteCounter>();
        counter.onCounterComplete.AddListener(counterComplete);
        // Time stops when the level loads; GravitySwitcher's direction methods set it back to 1.
        Time.timeScale = 0;

        gameFinish = gameObject.AddComponent<GameFinish>();

        FirebaseAnalytics.LogEvent("playing map " + GameGlobalEnviroment.mapID + " : level " + GameGlobalEnviroment.levelID);
	}

	void Update () {
        if (gameCompleted) return;
        
        GameController.GameAffectStatus completeStatus = affectController.isAvailableForGameComplete();
        GameController.GameAffectStatus overStatus = affectController.isAvailabeForGameOver();

        // Completion is checked before game over, both for force and for count, so a frame where
        // both apply is treated as a win.
        if (completeStatus == GameController.GameAffectStatus.force)
        {
            gameComplete(1.5f);
        }
        else if (overStatus == GameController.GameAffectStatus.force && FindObjectOfType<IgnoreGameOver>()==null)
        {
            gameOver(1.5f);
        } 
        else if (completeStatus == GameController.GameAffectStatus.count)
        {
            counter.Count();
            countForGameComplete = true;
        }
        else if (overStatus == GameController.GameAffectStatus.count)
        {
            counter.Count();
            countForGameComplete = false;
        }
        else
        { 
            counter.stopCount();
        }
    }

    /// <summary>
    /// Called through the counter's onCounterComplete. countForGameComplete tells which status was
    /// counting.
    /// </summary>
    public void counterComplete()
    {
        if(countForGameComplete)
        {
            gameComplete(0);
        }
        else
        {
            gameOver(0);
        }
    }

    public void gameComplete(float delay)
    {
        if (gameCompleted) return;
            
        gameCompleted = true;
        gameFinish.StartCoroutine( gameFinish.gameComplete(upperCanvas, delay));
        counter.stopCount();

        AnimateAtGameComplete[] anims = FindObjectsOfType<AnimateAtGameComplete>();
        foreach (var item in anims)
        {
            item.animate.Invoke();
        }
    }

    public void gameOver(float delay)
    {
        // A game over is refused once GameFinish reports finished. Before that, it can still
        // replace a pending completion, because the GameFinish coroutines are stopped first.
        if (gameOvered || gameFinish.finished) return;

        gameFinish.StopAllCoroutines();
        // Setting gameCompleted halts Update and blocks any later gameComplete call.
        gameCompleted = true;
        gameOvered = true;
        gameFinish.StartCoroutine( gameFinish.gameOver(upperCanvas, delay));
        counter.stopCount();
    }
}
