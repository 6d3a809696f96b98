/*
 * Builds the level-select pages for the current map. It clones the first level button into pages
 * of itemPerLayout buttons and decides per level whether a click opens it or asks to unlock it. It
 * also sizes side spacers and keeps the page of the last played level centered. An unlock request
 * opens the ask panel, whose Unlock answer either spends levelCost coins, marks the level bought
 * and loads it, or shakes the coin displays. startRequest blocks new requests until the panel's
 * Close button resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameMap_LevelPanelController : MonoBehaviour
{
    ScrollRect scrollRect;
    Transform lastPlayLevel;
    public int itemPerLayout = 10, levelCost = 500;
    int requestPreopenID;
    bool startRequest;

    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
        RectTransform rectTransform = GetComponent<RectTransform>();

        GameSceneList.MapInformation[] maps = GameSceneList.mapsInformation;
        // Out-of-range ids are clamped into the map table, so -1 becomes 0, and the result is
        // written back so later scenes agree.
        int mapID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.mapID, maps.Length - 1));
        GameGlobalEnviroment.mapID = mapID;
        GameGlobalEnviroment.levelID = -1;

        int currentLevel = GamePref.getMapPlayingLevel(mapID);

        RectTransform levels = transform.Find("Levels").GetComponent<RectTransform>();
        RectTransform layout = levels.transform.Find("LevelLayout").GetComponent<RectTransform>();
        RectTransform prefabLevel = layout.transform.GetChild(0).GetComponent<RectTransform>();
        // Detached so the page template holds no button when it is cloned.
        prefabLevel.SetParent(null);

        float levelLayoutRatio = layout.rect.width / 1280;//ContentSize/Prefab's size
        float levelLayoutWidth = levelLayoutRatio * rectTransform.rect.width;

        RectTransform[] levelGameObjects = generateChildOfChild(prefabLevel, layout, levels, levelLayoutWidth, maps[mapID].numberOfLevel, itemPerLayout);
        bool enable = true;
        int lastStar = -1;
        bool add = true;

        for (int i = 0; i < levelGameObjects.Length; i++)
        {
            levelGameObjects[i].name = "Level " + (i + 1);
            int star = GamePref.getStarPerLevel(mapID, i);

            // On a fresh save (all -1) with preOpenLevel 2, levels 0 and 1 open and level 2 turns
            // enable off for good. A level right after one with stars also opens, so stars 3, 1,
            // -1, -1 open the third level but not the fourth.
            if (enable && star < 0 && lastStar < 0 && i >= maps[mapID].preOpenLevel)
            {
                enable = false;
            }

            bool select = enable || star != -1 || (add && lastStar >= 0);
            if (!select)
            {
                add = false;
            }

            levelGameObjects[i].GetComponent<GameMap_LevelButtonController>().
                                setInform(i, star, select);

            Button button = levelGameObjects[i].Find("Button").GetComponent<Button>();
            // A copy per iteration, because lambdas capturing the for variable i would all see its
            // final value.
            int newi = i;
            if (select)
                button.onClick.AddListener(() => { openLevel(newi); });
            else
                button.onClick.AddListener(() => { requestPreopenLevel(newi); });

            lastStar = star;
        }

        lastPlayLevel = levelGameObjects[currentLevel];

        Destroy(layout.gameObject);
        Destroy(prefabLevel.gameObject);

        // Spacers let the first and last pages sit centered: a panel 1000 wide with pages 500 wide
        // and spacing 20 gives (1000 - 500 - 40) / 2 = 230 each.
        float clampLength = (rectTransform.rect.width - levelLayoutWidth
                            - 2 * scrollRect.content.GetComponent<HorizontalLayoutGroup>().spacing) / 2;
        RectTransform clampRight = levels.transform.Find("ClampRight").GetComponent<RectTransform>();
        RectTransform clampLeft = levels.transform.Find("ClampLeft").GetComponent<RectTransform>();

        clampRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, clampLength);
        clampLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, clampLength);

        // When that button's callback fires, the content shifts to center its page.
        lastPlayLevel.gameObject.AddComponent<ContentDimensionChangeCallBack>().
                       onChange.AddListener(() => levelPositionChange());

        // With all levels on one page, such as 10 or fewer at the default 10 per page, the paging
        // arrows are hidden.
        if (maps[mapID].numberOfLevel <= itemPerLayout)
        {
            Transform button = transform.Find("Button");
            button.Find("Left").gameObject.SetActive(false);
            button.Find("Right").gameObject.SetActive(false);
        }
    }

    void requestPreopenLevel(int levelID)
    {
        if (startRequest)
        {
            return;
        }

        startRequest = true;
        requestPreopenID = levelID;
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(() => applyPreopenLevel());

        AskPanelController askPanelController = UniGOFunc.getParent(transform, typeof(Canvas)).Find("Content/AskPanel").GetComponent<AskPanelController>();
        Button closeButton = askPanelController.transform.Find("Board/Close").GetComponent<Button>();
        // Removing first keeps the shared Close button from collecting another copy of the
        // listener on each request.
        closeButton.onClick.RemoveListener(cancelPreopenLevel);
        closeButton.onClick.AddListener(cancelPreopenLevel);

        // closeOnClick is false, so the panel stays open after Unlock; for levelID 4 the text
        // reads "Unlock level 5 for 500 coins?".
        askPanelController.showPanel(new AskPanelController.ButtonProperties[]
        {
            new AskPanelController.ButtonProperties(GameLanguage.getText("SLUnlockButton"),unityEvent)
        }, false, "Board/LevelName", GameLanguage.getText("SLUnlockCost2") + (levelID + 1) + GameLanguage.getText("SLUnlockCost3"));
    }

    public void applyPreopenLevel()
    {
        int coins = GamePref.getCoin();
        if (coins >= levelCost)
        {
            // For example, 620 coins become 120 and the level is stored as -2, so later visits
            // show it open; then it loads.
            GamePref.addCoin(-levelCost);
            GamePref.preopenLevel(GameGlobalEnviroment.mapID, requestPreopenID);
            openLevel(requestPreopenID);
        }
        else
        {
            CoinBoardController coinBoardController = FindObjectOfType(typeof(CoinBoardController)) as CoinBoardController;
            if (coinBoardController != null)
            {
                iTween.ShakePosition(coinBoardController.gameObject, new Vector2(5, 5), 0.66f);
            }

            CoinController coinController = FindObjectOfType(typeof(CoinController)) as CoinController;
            if (coinController != null)
            {
                iTween.ShakePosition(coinController.gameObject, new Vector2(5, 5), 0.66f);
            }
        }
    }

    void cancelPreopenLevel()
    {
        startRequest = false;
    }

    void levelPositionChange()
    {
        Vector2 scrollDistance = getMidPosition(scrollRect.transform.GetComponent<RectTransform>());
        Vector2 levelDistance = getMidPosition(lastPlayLevel.parent.GetComponent<RectTransform>());
        // Moves the content sideways by the gap between the viewport's world center and the center
        // of the page holding the last played level.
        scrollRect.content.Translate(new Vector2(scrollDistance.x - levelDistance.x, 0));
    }

    Vector2 getMidPosition(RectTransform transform)
    {
        return transform.TransformPoint(transform.rect.min + (transform.rect.max - transform.rect.min) / 2);
    }

    RectTransform[] generateChildOfChild(RectTransform prefab, RectTransform layout, RectTransform parent
                                        , float layoutWidth, int length, int numberPerLayout)
    {
        int layoutLoc = layout.GetSiblingIndex();
        RectTransform newLayout = RectTransform.Instantiate(layout, parent, false);
        // childCount grows by one per new page, so if the children are ClampLeft, LevelLayout,
        // ClampRight, the pages land at 1, 2, 3 and so on, each just before the template.
        newLayout.SetSiblingIndex(layout.parent.childCount - layoutLoc - 2);
        newLayout.name = "LevelLayout0";
        newLayout.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, layoutWidth);
        RectTransform[] levelGameObjects = new RectTransform[length];

        for (int i = 0; i < length; i++)
        {
            levelGameObjects[i] = RectTransform.Instantiate(prefab, newLayout, false);
            levelGameObjects[i].name = "Level " + i;

            // A new page starts after every numberPerLayout buttons unless that button was the
            // last: 25 levels at 10 per page fill pages of 10, 10 and 5, while 20 levels make
            // exactly two pages.
            if (i % numberPerLayout == numberPerLayout - 1 && i != length - 1)
            {
                newLayout = UniGOFunc.Instantiate(layout, parent);
                newLayout.SetSiblingIndex(layout.parent.childCount - layoutLoc - 2);
                newLayout.name = "LevelLayout " + ((i + 1) / numberPerLayout + 1);
                newLayout.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, layoutWidth);
            }
            levelGameObjects[i].localScale = new Vector3(1, 1, 1);
        }

        return levelGameObjects;
    }

    public void openLevel(int levelID)
    {
        SceneSwitch.loadScene(GameGlobalEnviroment.mapID, levelID);
    }
}
