/*
 * Shows the daily bonus popup. On Start it credits today's reward from a seven-entry coin table,
 * builds one tile per entry from the Day template and scales the panel in. The template is
 * destroyed once cloned, and today's tile shows its Collected mark instead of a title and an
 * amount. Closing the popup moves its CollectedCoins group out of the popup, flies it to the coin
 * board's icon and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusController : MonoBehaviour
{
    public Transform moveTo;
    Transform moveFrom;

    /// <summary>
    /// The table's length sets both how many days the reward cycle has and how many tiles are
    /// built.
    /// </summary>
    int[] coinsOfDays = { 50,     100,     150,    200,    300,    400,    500 };

    int addCoin;
    int todayCount;

    void Start()
    {
        // The count wraps around the table, e.g. a count of 9 gives index 2 and 150 coins. C#'s %
        // keeps the sign of the left side, so a count such as -3 gives -3, and the popup is
        // destroyed without any reward.
        int dayIndex = GamePref.todayRewardCount() % coinsOfDays.Length;
        if (dayIndex < 0)
        {
            Destroy(gameObject);
            return;
        }
        // The coins are credited here on Start. Closing the popup only animates them and does not
        // add them again.
        GamePref.addCoin(coinsOfDays[dayIndex]);
        todayCount = dayIndex;
        
        // With no target set in the Inspector, the Icon child of a CoinBoardController found in
        // the scene becomes the fly-to point. If none is found, moveTo stays null.
        if (moveTo == null)
        {
            CoinBoardController coinBoard = FindObjectOfType(typeof(CoinBoardController)) as CoinBoardController;
            if (coinBoard != null)
            {
                moveTo = coinBoard.transform.Find("Icon");
            }
        }

        Text text = transform.Find("Panel/Content/NumberOfCoin/TodayYouWon/NumberOfCoin").GetComponent<Text>();
        Transform parent = transform.Find("Panel/Content/Items");
        Transform day = parent.Find("Day");

        // Tiles are cloned from the Day template before it is destroyed, so the template itself
        // never shows among them.
        todayIsDay(text, parent, day, dayIndex, coinsOfDays.Length);
        Destroy(day.gameObject);

        Transform background = transform.Find("Background");
        Transform panel = transform.Find("Panel");
        background.gameObject.SetActive(true);
        panel.gameObject.SetActive(true);
        // The panel starts at zero scale and grows to full size over 0.25 seconds.
        iTween.ScaleFrom(panel.gameObject, iTween.Hash("x", 0,
                    "y", 0,
                    "easeType", "linear",
                    "time", 0));
        iTween.ScaleTo(panel.gameObject, iTween.Hash("x", 1,
                    "y", 1,
                    "easeType", "linear",
                    "time", 0.25f));
    }
    
    void todayIsDay(Text text, Transform itemsParent, Transform day, int dayID, int numberOfDay)
    {
        // The amount comes before the localized suffix, e.g. 150 followed by the DBnotetodayend
        // text.
        text.text = coinsOfDays[dayID] + GameLanguage.getText("DBnotetodayend");
        addCoin = coinsOfDays[dayID];
        for (int n = 0; n < numberOfDay; n ++)
        {
            // Day names count from 1 while dayID counts from 0, so tile n is named day n+1, and
            // the tile where n equals dayID is today's.
            Transform child = Instantiate(itemsParent, day, GameLanguage.getText("DBDayName") + (n+1), coinsOfDays[n] + GameLanguage.getText("DBCoinName"), n == dayID);
            if (n == dayID) moveFrom = child;
        }
    }

    /// <summary>
    /// Clones the day template under parent. It keeps either the title and amount texts or the
    /// Collected mark, and destroys the others.
    /// </summary>
    Transform Instantiate(Transform parent, Transform day, string dayname, string coinsOfDay, bool isCollected)
    {
        Transform obj = UniGOFunc.Instantiate(day, parent);
        Transform titleText = obj.Find("Title");
        Transform coinText = obj.Find("CoinsOfThisDay");
        Transform collected = obj.Find("Collected");
        if (!isCollected)
        {
            titleText.GetComponent<Text>().text = dayname;
            coinText.GetComponent<Text>().text = coinsOfDay;
            Destroy(collected.gameObject);

            titleText.gameObject.SetActive(true);
            coinText.gameObject.SetActive(true);
        }
        else
        {
            Destroy(titleText.gameObject);
            Destroy(coinText.gameObject);
            collected.gameObject.SetActive(true);
        }

        return obj;
    }

    void collectedCoinAnimation(Transform coinsTransform, Transform moveFrom, Transform moveTo, float childScale, float childDuration, float parentDuration)
    {
        // moveTo's parent must carry a CoinBoardController, as it does when moveTo is the board's
        // Icon child.
        moveTo.parent.GetComponent<CoinBoardController>().updateUI(0.6f, 1.5f);
        iTween.MoveFrom(coinsTransform.gameObject, moveFrom.position, 0);
        iTween.MoveTo(coinsTransform.gameObject, iTween.Hash(
                                "position", moveTo.position,
                                "easeType", "linear",
                                "time", parentDuration));

        coinsTransform.gameObject.SetActive(true);

        for (int n = 0; n < coinsTransform.childCount; n++)
        {
            Transform child = coinsTransform.GetChild(n);

            iTween.MoveTo(child.gameObject, iTween.Hash(
                                    "position", new Vector3(0, 0, 0),
                                    "islocal", true,
                                    "easeType", "linear",
                                    "time", childDuration));

            iTween.ScaleTo(child.gameObject, iTween.Hash("x", childScale,
                    "y", childScale,
                    "easeType", "linear",
                    "time", childDuration));
        }

        // Unlike CollectedCoinController, this version also scales every coin to childScale and
        // always destroys the group after parentDuration.
        Destroy(coinsTransform.gameObject, parentDuration);
    }

    public void shareButton()
    {
        
    }

    public void closeButton()
    {
        // The flight starts at the popup's coin icon, not at today's tile.
        Transform moveFrom = transform.Find("Panel/Content/NumberOfCoin/CoinIcon");
        Transform parent = transform.Find("Panel/CollectedCoins");
        // The coin group is reparented to the transform that UniGOFunc.getParent returns for
        // Canvas, so destroying the popup next does not take the coins with it.
        parent.SetParent(UniGOFunc.getParent(transform, typeof(Canvas)));
        collectedCoinAnimation(parent, moveFrom, moveTo, 1.2f, 0.4f, 0.7f);
        // This 5-second destroy comes later than the 0.7-second one scheduled inside
        // collectedCoinAnimation.
        Destroy(parent.gameObject, 5);
        Destroy(gameObject);
    }
}
