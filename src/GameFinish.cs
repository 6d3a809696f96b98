using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Ends a level by building the LevelComplete panel under the given canvas after a delay.
/// gameComplete turns the line count into stars and saves any improvement over the best stored
/// result, paying starCost coins per new star. gameOver shows zero stars and the coin figures from
/// CoinController. Both set finished, and both are coroutines, so they must be started with
/// StartCoroutine.
/// </summary>
public class GameFinish : MonoBehaviour {
	public bool finished;
	int starCost = 20;
	public IEnumerator gameComplete(Transform upperCanvas, float delay) {
		yield return new WaitForSeconds (delay);
		finished = true;
		LinePhysics2D lineManager = FindObjectOfType<LinePhysics2D> ();
		// Stars are worked out before prefUpdate writes them, and totalCoin is read after it, so
		// the total already includes the coins just earned.
		int numberOfStar = getCurrentStar ();
		int numberOfLine = lineManager.lineCount;
		int addedStar = prefUpdate (numberOfStar);
		int collectedCoin = addedStar * starCost;
		int totalCoin = GamePref.getCoin ();
			
		Transform newLevelComplete = UniGOFunc.Instantiate (Resources.Load("LevelComplete", typeof(Transform)) as Transform, upperCanvas);
		LevelCompleteController levelCompleteController = newLevelComplete.GetComponent<LevelCompleteController> ();

		GameSceneList.MapInformation[] maps = GameSceneList.mapsInformation;
		GameSceneList.MapInformation map = maps [GameGlobalEnviroment.mapID];
		// Marks the last level of the current map: with 5 levels, levelID 4 gives true.
		levelCompleteController.levelFinish = GameGlobalEnviroment.levelID >= map.numberOfLevel - 1;
		levelCompleteController.numberOfStar = numberOfStar;
		levelCompleteController.parameters = new LevelCompleteController.LevelComplete_Parameter[] {
			new LevelCompleteController.LevelComplete_Parameter("LINES",numberOfLine.ToString(),null,"32B000FF"),
			new LevelCompleteController.LevelComplete_Parameter("Collected Coin",collectedCoin.ToString()),
			new LevelCompleteController.LevelComplete_Parameter("Total Coin",totalCoin.ToString())
		};
	}
	int prefUpdate(int starNumber){
		// A negative stored value, such as for a level never cleared, is treated as 0.
		int oldStarNumber = Mathf.Max (GamePref.getStarPerLevel (GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID),0);
		// Only improvements are saved. Example: best 1, now 3 adds 2 stars and 40 coins and
		// returns 2. Best 3, now 1 adds nothing and returns 0.
		if (oldStarNumber <= starNumber) {
			GamePref.addStar (GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID, starNumber - oldStarNumber);
		}
		int starAdd = Mathf.Max (starNumber - oldStarNumber, 0);
		if(starAdd>0)
			GamePref.addCoin (starAdd * starCost);
		return starAdd;
	}
	public int getCurrentStar(){
		LinePhysics2D lineManager = FindObjectOfType<LinePhysics2D> ();
		float lineCount = lineManager.lineCount;
		// Star thresholds by drawn lines: 0 to 2 lines give 3 stars, 3 to 4 give 2, 5 to 6 give 1,
		// and 7 or more give 0.
		if (lineCount <= 2) {
			return 3;
		} else if (lineCount <= 4) {
			return 2;
		} else if (lineCount <= 6) {
			return 1;
		}else
			return 0;
	}
	public IEnumerator gameOver(Transform upperCanvas,float delay) {
		yield return new WaitForSeconds (delay);
		finished = true;
		CoinController coinManager = FindObjectOfType<CoinController> ();
		LinePhysics2D lineManager = FindObjectOfType<LinePhysics2D> ();

		int numberOfStar = 0;
		// On game over, the coin figures come from CoinController rather than from GamePref.
		int collectedCoin = coinManager.addedCoin;
		int totalCoin = coinManager.currentCoin;
		int numberOfLine = lineManager.lineCount;

		Transform newLevelComplete = UniGOFunc.Instantiate (Resources.Load("LevelComplete", typeof(Transform)) as Transform,upperCanvas);
		LevelCompleteController levelCompleteController = newLevelComplete.GetComponent<LevelCompleteController>();
		levelCompleteController.win = false;
		levelCompleteController.numberOfStar = numberOfStar;
		levelCompleteController.parameters = new LevelCompleteController.LevelComplete_Parameter[] {
			new LevelCompleteController.LevelComplete_Parameter("LINES",numberOfLine.ToString(),null,"32B000FF"),
			new LevelCompleteController.LevelComplete_Parameter("Collected Coin",collectedCoin.ToString()),
			new LevelCompleteController.LevelComplete_Parameter("Total Coin",totalCoin.ToString())
		};
	}
}
