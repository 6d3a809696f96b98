using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
public static class GamePref {
    private static int maximumStar = 3;
    private static string coinKey = "Coin", starKey = "S", soundKey = "M",
                   dailyRewardKey = "RW",
                    mapPlayingKey = "P",
                    hintKey = "H",
                    mapKey = "Map", firstCoin = "firstCoin",
                    objKey = "obj";
    public static void loadOrAddFirstTimeCoin(int numberOfCoin)
    {
        if (!PlayerPrefs.HasKey(firstCoin))
        {
            // The flag is written before addCoin because addCoin calls getCoin, which calls back
            // into this method. Setting it first is what stops that from recursing without end.
            PlayerPrefs.SetInt(firstCoin, 1);
            addCoin(numberOfCoin);
        }
    }

    public static void addCoin(int number)
    {
        // The balance never goes below zero, so a charge larger than the balance empties it
        // instead of going negative.
        PlayerPrefs.SetInt(coinKey, Mathf.Max(0, (getCoin() + number)));
        PlayerPrefs.Save();
    }

    public static int getCoin()
    {
        loadOrAddFirstTimeCoin(150);
        return PlayerPrefs.GetInt(coinKey, 0);
    }

    /// <summary>
    /// Level values of -1 (never opened) and -2 (bought) count as zero before adding, so the first
    /// stars land on a clean base. The total under "S" grows by the same number.
    /// </summary>
    public static void addStar(int mapID, int levelID, int number)
    {
        string keyAll = starKey, keyByLevel = starKey + mapID + "." + levelID;
        int star = Mathf.Max(0, getStarPerLevel(mapID, levelID));
        int starAll = getStarAll();
        int newStar = star + number;
        int newAll = starAll + number;
        PlayerPrefs.SetInt(keyAll, newAll);
        PlayerPrefs.SetInt(keyByLevel, newStar);
        PlayerPrefs.Save();
    }

    public static int getStarAll()
    {
        return PlayerPrefs.GetInt(starKey, 0);
    }

    /// <summary>
    /// Level values: -1 means no entry, -2 means bought with coins, and 0 to 3 means stars earned.
    /// Anything above maximumStar reads back as 3.
    /// </summary>
    public static int getStarPerLevel(int mapID, int levelID)
    {
        return Mathf.Min(PlayerPrefs.GetInt(starKey + mapID + "." + levelID, -1), maximumStar);
    }

    public static void preopenLevel(int mapID, int levelID)
    {
        string keyByLevel = starKey + mapID + "." + levelID;
        // -2 marks a level as opened by purchase without any stars, and keeps it apart from -1,
        // which means untouched.
        PlayerPrefs.SetInt(keyByLevel, -2);
        PlayerPrefs.Save();
    }

    public static void setHintOpened(int mapID, int levelID)
    {
        string keyByLevel = hintKey + mapID + "." + levelID;
        PlayerPrefs.SetInt(keyByLevel, 1);
        PlayerPrefs.Save();
    }

    public static bool isHintOpened(int mapID, int levelID)
    {
        string keyByLevel = hintKey + mapID + "." + levelID;
        return PlayerPrefs.GetInt(keyByLevel, 0) == 1;
    }

    public static bool isSoundEnable()
    {
        // Reading the setting also applies it to the global listener volume.
        bool enable = PlayerPrefs.GetInt(soundKey, 1)==1;
        AudioListener.volume = enable ? 1 : 0;
        return enable;
    }

    public static void setSoundEnable(bool enable)
    {
        // 1 means on and 2 means off. A missing key reads as 1, so sound starts enabled.
        PlayerPrefs.SetInt(soundKey, enable ? 1 : 2);
        PlayerPrefs.Save();
        AudioListener.volume = enable ? 1 : 0;
    }

    public static void setPlayingMap(int mapID)
    {
        // The key that holds the selected map, which is separate from the per-map keys below.
        string key = mapPlayingKey + "_map";
        PlayerPrefs.SetInt(key, mapID);
        PlayerPrefs.Save();
    }

    public static int getPlayingMap()
    {
        string key = mapPlayingKey + "_map";
        return PlayerPrefs.GetInt(key, 0);
    }

    public static void setMapPlayingLevel(int mapID, int levelID)
    {
        // One key per map, holding the last level played on that map.
        string key = mapPlayingKey + mapID + "_";
        PlayerPrefs.SetInt(key, levelID);
        PlayerPrefs.Save();
    }

    public static int getMapPlayingLevel(int mapID)
    {
        string key = mapPlayingKey + mapID + "_";
        return PlayerPrefs.GetInt(key, 0);
    }

    /// <summary>
    /// The first call on a given local date returns the running count (0 on the very first day) and
    /// marks that date. Later calls on the same date return -1. The key uses the device's local
    /// date text, so changing the device clock changes which day it is.
    /// </summary>
    public static int todayRewardCount()
    {
        string cur = System.DateTime.Now.ToString("dd/MM/yyyy");
        string countKey = dailyRewardKey + "Count";
        string key = dailyRewardKey + cur;

        bool all = PlayerPrefs.GetInt(key, 0) == 1;
        if (all)
        {
            return -1;
        }
        else
        {
            PlayerPrefs.SetInt(key, 1);
            int count = PlayerPrefs.GetInt(countKey, -1);
            PlayerPrefs.SetInt(countKey, count + 1);
            PlayerPrefs.Save();
            return count + 1;
        }
    }

    public static void setUnActiveObject(string name)
    {
        PlayerPrefs.SetInt(objKey + name, 1);
        PlayerPrefs.Save();
    }

    public static bool isUnActiveObject(string name)
    {
        return PlayerPrefs.GetInt(objKey + name, 0) == 1;
    }

    public static bool isMapPreOpen(int mapID)
    {
        return PlayerPrefs.GetInt(mapKey + mapID.ToString(), 0) == 1;
    }

    public static void setMapPreOpen(int mapID)
    {
        PlayerPrefs.SetInt(mapKey + mapID.ToString(), 1);
    }
}
public class GameSceneList : MonoBehaviour
{
    /// <summary>
    /// Built on first access and shared by every scene after that.
    /// </summary>
    private static MapInformation[] _mapsInformation;
    public static MapInformation[] mapsInformation
    {
        get {
            if (_mapsInformation == null)
            {
                _mapsInformation = initMapInformation();
            }
            return _mapsInformation;
        }
    }

    private static MapInformation[] initMapInformation()
    {
        string[] map2BackGroundMusic = new string[] { "backgroundAudioMap1_1", "backgroundAudioMap1_2",
                                                      "backgroundAudioMap1_3", "backgroundAudioMap1_4" };
        MapInformation[] mapsInformation = new MapInformation[]
        {
            new MapInformation("Map 1","Map1_Preview_Image" ,"Map1_Background_Sound" ,"Map1_Scene","Map1_Playing","Map1Level_",140,2,map2BackGroundMusic),
            new MapInformation("Map 2","Map4_Preview_Image" ,"Map1_Background_Sound" ,"Map1_Scene","Map4_Playing","Map4Level_",106,2,map2BackGroundMusic),
            new MapInformation("Map 3","Map3_Preview_Image" ,"Map1_Background_Sound" ,"Map1_Scene","Map3_Playing","Map3Level_",120,2,map2BackGroundMusic)
        };

        return mapsInformation;
    }

    public class MapInformation
    {
        public string mapName, mapImage, mapSound, mapSceneName;
        private string levelSceneName, levelPrefabsPrefix;
        public int numberOfLevel, preOpenLevel;
        public string[] backgroundMusics;
        private LevelInformation[] specialLevel = new LevelInformation[0];

        public MapInformation(string mapName, string mapImage, string mapSound, string mapSceneName,
                              string levelSceneName, string levelPrefabsPrefix, int numberOfLevel, int preOpenLevel,
                              string[] backgroundMusics = null)
        {
            this.mapName = mapName;
            this.mapImage = mapImage;
            this.mapSceneName = mapSceneName;
            this.mapSound = mapSound;
            this.levelSceneName = levelSceneName;
            this.levelPrefabsPrefix = levelPrefabsPrefix;
            this.numberOfLevel = numberOfLevel;
            this.preOpenLevel = preOpenLevel;
            this.backgroundMusics = backgroundMusics;
        }

        /// <summary>
        /// Entries are appended, so several calls add up. With naturalize set, one-based ids are
        /// turned into zero-based ones. Returns this so calls can be chained.
        /// </summary>
        public MapInformation addLevel(string levelPrefabName,string levelScene, int[] levelIDs, bool naturalize = false)
        {
            int count = specialLevel.Length;
            Array.Resize<LevelInformation>(ref specialLevel, specialLevel.Length + levelIDs.Length);
            for (int i = 0; i < levelIDs.Length; i++)
            {
                specialLevel[count + i] = new LevelInformation(levelScene, levelPrefabName, levelIDs[i] + (naturalize ? -1 : 0));
            }

            return this;
        }

        public string getLevelScene(int levelID)
        {
            LevelInformation level = getLevelbyID(levelID);
            if (level != null)
                return level.levelScene;
            else
                return this.levelSceneName;
        }

        public string getLevelPrefab(int levelID)
        {
            LevelInformation level = getLevelbyID(levelID);
            // Prefab names use a one-based level number: level 0 loads prefix + "1".
            if (level != null)
                return level.levelPrefabPrefix + (levelID + 1);
            else
                return this.levelPrefabsPrefix + (levelID + 1);
        }

        private LevelInformation getLevelbyID(int levelID)
        {
            for (int i = 0; i < specialLevel.Length; i++)
            {
                // The first matching entry wins if an id was added more than once.
                if (specialLevel[i].levelID == levelID)
                    return specialLevel[i];
            }
            return null;
        }
    }

    public class LevelInformation
    {
        public string levelScene, levelPrefabPrefix;
        public int levelID;

        public LevelInformation(string levelScene ,string levelPrefabPrefix, int levelID)
        {
            this.levelScene = levelScene;
            this.levelPrefabPrefix = levelPrefabPrefix;
            this.levelID = levelID;
        }
    }
}
public class CastingColliderController : MonoBehaviour
{
    CircleCollider2D circleCollider;
    Transform dot2d;

    void Start()
    {
        circleCollider = GetComponent<CircleCollider2D>();
        dot2d = GameObject.Find("dot2d").transform;
    }

    void Update()
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 playerPos = transform.position;
        RaycastHit2D hit = circleHit(mousePos - playerPos, (mousePos - playerPos).magnitude, new string[] { "Goal", "Hunter" });

        if (hit.transform != null)
        {
            dot2d.position = hit.centroid;
        }
    }

    RaycastHit2D circleHit(Vector2 vector, float distance, string[] ignoreTag)
    {
        GameObject[] ignores = UniGOFunc.getAllGameObjectbyTags(ignoreTag);
        return circleHit(vector, distance, ignores);
    }

    RaycastHit2D circleHit(Vector2 vector, float distance, GameObject[] ignores)
    {
        List<Collider2D> collide2ds = new List<Collider2D>();
        // Only colliders that are enabled right now are switched off and remembered. The restore
        // loop turns back on exactly those, so colliders that were already disabled stay disabled.
        foreach (GameObject gameObject in ignores)
        {
            foreach (Collider2D collide2d in gameObject.GetComponents<Collider2D>())
            {
                if (collide2d.enabled)
                {
                    collide2ds.Add(collide2d);
                    collide2d.enabled = false;
                }
            }
        }

        RaycastHit2D hit = circleHit(vector, distance, 1);

        foreach (Collider2D collide2d in collide2ds)
        {
            collide2d.enabled = true;
        }

        return hit;
    }

    RaycastHit2D circleHit(Vector2 vector, float distance, int length)
    {
        // With length 1 the single slot is returned. When nothing is hit it stays a default hit
        // whose transform is null, which the caller checks.
        RaycastHit2D[] hits = new RaycastHit2D[length];
        circleCollider.Cast(vector, hits, distance, false);
        return hits[hits.Length - 1];
    }
}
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
        // An out-of-range map id is pulled into 0..maps.Length-1 and written back. levelID is
        // reset to -1 so a returning scene does not reopen a level.
        int mapID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.mapID, maps.Length - 1));
        int levelID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.levelID, maps[mapID].numberOfLevel - 1));
        GameGlobalEnviroment.mapID = mapID;
        GameGlobalEnviroment.levelID = -1;

        int currentLevel = GamePref.getMapPlayingLevel(mapID);

        RectTransform contentRectTransform = GetComponent<RectTransform>();
        RectTransform levels = transform.Find("Levels").GetComponent<RectTransform>();
        RectTransform layout = levels.transform.Find("LevelLayout").GetComponent<RectTransform>();
        RectTransform prefabLevel = layout.transform.GetChild(0).GetComponent<RectTransform>();
        // The template button is detached so it is not copied along with the layout that holds it.
        // Both are destroyed once every page is built.
        prefabLevel.SetParent(null);

        // The layout width is taken as a fraction of a 1280-wide reference, then scaled to this
        // panel. Example: layout 1024 gives 0.8, and a 1600-wide panel gives a 1280-wide page.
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

            // The unlocked run ends at the first level past the free preOpenLevel count where both
            // this level and the one before are unplayed (star below zero). From then on, enable
            // stays false for the rest of the map.
            if (enable && star < 0 && lastStar < 0 && i >= maps[mapID].preOpenLevel)
            {
                enable = false;
            }

            // A level is selectable if the run is still unlocked, or if it has a stored value
            // other than -1 (-2 means bought, 0 to 3 means played). It is also selectable if it
            // directly follows a played level and no locked level has been passed yet. Example:
            // preOpenLevel 2 and stars [3,-1,-1]. Level 0 and level 1 are open, because level 1 is
            // still under the free count. Level 2 is locked.
            bool select = enable || star != -1 || (add && lastStar >= 0);
            if (!select)
            {
                add = false;
            }

            levelGameObjects[i].GetComponent<GameMap_LevelButtonController>().
                                setInform(i, star, select);

            Button button = levelGameObjects[i].Find("Button").GetComponent<Button>();
            int newi = i;
            if (select)
                button.onClick.AddListener(() => { openLevel(newi); });
            else
                button.onClick.AddListener(() => { requestPreopenLevel(newi); });

            lastStar = star;
        }

        // currentLevel comes from saved data and is used as an index, so it must be below
        // numberOfLevel for this map.
        lastPlayLevel = levelGameObjects[currentLevel];

        Destroy(layout.gameObject);
        Destroy(prefabLevel.gameObject);

        // Each edge spacer gets half of what remains after one page and two spacings, so that
        // spacer + spacing + page + spacing + spacer equals the viewport width. Example: width
        // 1600, page 1280 and spacing 20 give (1600-1280-40)/2 = 140.
        float clampLength = (rectTransform.rect.width - levelLayoutWidth
                            - 2 * scrollRect.content.GetComponent<HorizontalLayoutGroup>().spacing) / 2;
        RectTransform clampRight = levels.transform.Find("ClampRight").GetComponent<RectTransform>();
        RectTransform clampLeft = levels.transform.Find("ClampLeft").GetComponent<RectTransform>();

        clampRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, clampLength);
        clampLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, clampLength);

        // The scroll view is recentred on the page holding the last played level whenever that
        // button's dimensions change, so it follows layout rebuilds.
        lastPlayLevel.gameObject.AddComponent<ContentDimensionChangeCallBack>().
                       onChange.AddListener(() => levelPositionChange());

        // With a single page, the left and right page buttons have nothing to do and are hidden.
        if (maps[mapID].numberOfLevel <= itemPerLayout)
        {
            Transform button = transform.Find("Button");
            button.Find("Left").gameObject.SetActive(false);
            button.Find("Right").gameObject.SetActive(false);
        }
    }

    void requestPreopenLevel(int levelID)
    {
        // Blocks a second unlock dialog while one is open. Only the Close button clears this flag.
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
        closeButton.onClick.RemoveListener(cancelPreopenLevel);
        closeButton.onClick.AddListener(cancelPreopenLevel);

        askPanelController.showPanel(new AskPanelController.ButtonProperties[]
        {
            new AskPanelController.ButtonProperties(GameLanguage.getText("SLUnlockButton"),unityEvent)
        }, false, "Board/LevelName", GameLanguage.getText("SLUnlockCost2") + (levelID + 1) + GameLanguage.getText("SLUnlockCost3"));
    }

    public void applyPreopenLevel()
    {
        int coins = GamePref.getCoin();
        // Coins are taken before the level is marked as bought, and the level opens only if the
        // balance covers levelCost. Otherwise the coin displays shake and nothing is saved.
        if (coins >= levelCost)
        {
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
        // Moves the content sideways by the gap between the viewport centre and the page centre,
        // so that page ends up centred.
        Vector2 scrollDistance = getMidPosition(scrollRect.transform.GetComponent<RectTransform>());
        Vector2 levelDistance = getMidPosition(lastPlayLevel.parent.GetComponent<RectTransform>());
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
        newLayout.SetSiblingIndex(layout.parent.childCount - layoutLoc - 2);
        newLayout.name = "LevelLayout0";
        newLayout.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, layoutWidth);
        RectTransform[] levelGameObjects = new RectTransform[length];

        for (int i = 0; i < length; i++)
        {
            levelGameObjects[i] = RectTransform.Instantiate(prefab, newLayout, false);
            levelGameObjects[i].name = "Level " + i;

            // A new page is opened after every numberPerLayout buttons, but not after the last
            // button, so no empty page is left. Example: 25 levels at 10 per page give pages named
            // "LevelLayout0", "LevelLayout 2" and "LevelLayout 3".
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
public class GameMap_LevelButtonController : MonoBehaviour
{
    public Sprite _levelEnabled, _levelLocked;
    public Sprite[] starSprite;

    /// <summary>
    /// A star value of 0 or more selects the star sprite at that index, so starSprite needs at
    /// least maximumStar + 1 entries.
    /// </summary>
    public void setInform(int levelID, int star,bool preOpened)
    {
        Transform level = transform.GetChild(0);
        Transform text = level.GetChild(0);
        Transform starStable = level.Find("Star");
        Text ui = text.GetComponent<Text>();

        if (star >= 0)
        {
            setImage(starStable, starSprite[star]);
            setImage(level, _levelEnabled);
        }
        else if (star == -2 || preOpened)
        {
            setImage(starStable, starSprite[0]);
            setImage(level, _levelEnabled);
        }
        else
        {
            setImage(starStable, starSprite[0]);
            setImage(starStable, starSprite[0]);
            setImage(level, _levelLocked);
        }

        ui.text = (levelID + 1).ToString();
        level.gameObject.SetActive(true);
        starStable.gameObject.SetActive(true);
    }

    void setImage(Transform transform, Sprite sprite)
    {
        Image image = transform.GetComponent<Image>();
        image.sprite = sprite;
    }
}
public class Map1_SelectLevelButtons : MonoBehaviour
{
    public AutomaticLoopAudioController backgroundMusic;

    private void Awake()
    {
        GameSceneList.MapInformation[] maps = GameSceneList.mapsInformation;
        int mapID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.mapID, maps.Length - 1));
        int levelID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.levelID, maps[mapID].numberOfLevel - 1));
        GameGlobalEnviroment.mapID = mapID;
        GameGlobalEnviroment.levelID = -1;
        
        string[] backgroundMusics = maps[mapID].backgroundMusics;
        // The music object is spawned only when the map lists background tracks.
        if (backgroundMusics != null)
            UniGOFunc.Instantiate(backgroundMusic.transform);
    }

    public void stopBackgroundMusic()
    {
        if (AutomaticLoopAudioController.instance != null)
        {
            AutomaticLoopAudioController.instance.destroyBackgroundMusic();
        }
    }

    public void backButton()
    {
        SceneSwitch.loadParentScene();
    }

    public void openUserMade()
    {
        GamePref.setPlayingMap(-1);
        UMSceneSwitch.toMenu();
    }
}
public class ScrollRectButtonController : MonoBehaviour
{
    public ScrollRect scrollRect;
    public int clampIndex;
    public float slowDownSpeed = 13000;
    public float buttonMoveTime = 0.25f;
    public float dragStandardSpeed = 2500;
    public float dragMaximumTime = 0.8f;

    ScrollRectDrag dragListener;
    Button next, back;

    void Start()
    {
        if (scrollRect == null)
        {
            scrollRect = UniGOFunc.getParent(transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
        }

        dragListener = scrollRect.GetComponent<ScrollRectDrag>();

        if (dragListener == null)
        {
            dragListener = scrollRect.gameObject.AddComponent<ScrollRectDrag>();
        }

        dragListener.onBeginDrag.AddListener(() => onBeginDrag());
        dragListener.onEndDrag.AddListener(() => onEndDrag());

        next = transform.Find("Right").GetComponent<Button>();
        back = transform.Find("Left").GetComponent<Button>();

        next.onClick.AddListener(() => nextContent(1));
        back.onClick.AddListener(() => nextContent(-1));
    }

    public RectTransform getMidChild()
    {
        return getChild(0);
    }

    /// <summary>
    /// deviation shifts the measured point, letting callers ask which child would be centred after
    /// a drift. Ties keep the earlier child.
    /// </summary>
    public RectTransform getChild(float deviation)
    {
        Vector2 center = getCenterPosition();
        float nearest = 0;
        RectTransform nearestChild = null;

        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            RectTransform child = scrollRect.content.GetChild(i).GetComponent<RectTransform>();
            Vector2 childPos = getMidPosition(child);
            float distance = (center - childPos).x + deviation;

            if (i == 0 || Mathf.Abs(distance) < nearest)
            {
                nearest = Mathf.Abs(distance);
                nearestChild = child;
            }
        }
        return nearestChild;
    }

    /// <summary>
    /// Returns -1 for a transform that is not a direct child of the content.
    /// </summary>
    int childID(RectTransform child)
    {
        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            if (scrollRect.content.GetChild(i) == child.transform)
            {
                return i;
            }
        }
        return -1;
    }

    public void setMidChild(int _id, float duration)
    {
        // The page index is kept between clampIndex and childCount-1-clampIndex, so the first and
        // last clampIndex children are never centred. Example: 7 children and clampIndex 1 allow
        // ids 1 to 5.
        int id = Mathf.Min(Mathf.Max(0, _id), scrollRect.content.childCount);

        if (id < clampIndex)
        {
            id = clampIndex;
        }
        else if (scrollRect.content.childCount - 1 - id < clampIndex)
        {
            id = scrollRect.content.childCount - clampIndex - 1;
        }

        // Any inertia and any running tween are stopped first, so the new MoveBy starts from a
        // still content. Otherwise two movements would add up.
        scrollRect.StopMovement();
        stopiTween();

        RectTransform nextChild = scrollRect.content.GetChild(id).GetComponent<RectTransform>();
        Vector2 center = getCenterPosition();
        Vector2 nextMidChildPosition = getMidPosition(nextChild);
        float distence = (center - nextMidChildPosition).x;

        iTween.MoveBy(scrollRect.content.gameObject, iTween.Hash("x", distence, "easeType", "easeOutExpo", "time", duration));
    }

    public void nextContent(int plus)
    {
        int newId = childID(getMidChild()) + plus;
        setMidChild(newId, buttonMoveTime);
    }

    public Vector2 getCenterPosition()
    {
        return scrollRect.transform.TransformPoint(scrollRect.transform.GetComponent<RectTransform>().rect.center);
    }

    Vector2 getMidPosition(RectTransform transform)
    {
        return transform.TransformPoint(transform.rect.min + (transform.rect.max - transform.rect.min) / 2);
    }

    void onBeginDrag()
    {
        stopiTween();
    }

    void onEndDrag()
    {
        // The release speed is flattened to its fifth root and divided by slowDownSpeed to give a
        // short time. That time then feeds a constant-acceleration distance formula. Example:
        // velocity 3200 gives 3200^0.2 ≈ 5.02, so time ≈ 5.02/13000 ≈ 0.00039 and the distance is
        // about 1.24 units. The snap therefore picks mostly the child nearest the current centre.
        float quadraticSqrtSpeed = scrollRect.velocity.x;
        float quadraticSqrtliner = Mathf.Pow(Mathf.Abs(quadraticSqrtSpeed), 0.2f);

        float time = Mathf.Abs(quadraticSqrtliner / slowDownSpeed);
        float distence = quadraticSqrtSpeed * time + slowDownSpeed * time * time / 2;

        scrollRect.StopMovement();
        stopiTween();
        float duration = dragMaximumTime;

        // The projected distance is negated so the child chosen is the one that would sit at the
        // centre after that drift.
        setMidChild(childID(getChild(-distence)), duration);
    }

    void stopiTween()
    {
        foreach (iTween tween in scrollRect.content.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }
}
public class ScrollRectDrag : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IEndDragHandler
{
    [HideInInspector]
    public UnityEvent onBeginDrag, onEndDrag;

    /// <summary>
    /// The events are created here if they were not set up, so listeners added in Start have
    /// something to attach to.
    /// </summary>
    private void Awake()
    {
        if (onBeginDrag == null)
        {
            onBeginDrag = new UnityEvent();
        }

        if (onEndDrag == null)
        {
            onEndDrag = new UnityEvent();
        }
    }

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData data)
    {
        if (onBeginDrag != null)
        {
            onBeginDrag.Invoke();
        }
    }

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData data)
    {
        if (onEndDrag != null)
        {
            onEndDrag.Invoke();
        }
    }
}
public class Map1Scene_TitleController : MonoBehaviour
{
    void Start()
    {
        GameSceneList.MapInformation[] maps = GameSceneList.mapsInformation;
        int mapID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.mapID, maps.Length - 1));
        int levelID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.levelID, maps[mapID].numberOfLevel - 1));

        GetComponent<Text>().text = maps[mapID].mapName;
    }
}
public class AccelerometerDrive : DriveController
{
    public float force;

    ControllableEngine engine;

    void Update()
    {
        if (engine != null)
        {
            // The normalized tilt x lies between -1 and 1, so the force applied stays within
            // ±force.
            engine.setForce(Input.acceleration.normalized.x * force);
        }
    }

    public override void setEngine(ControllableEngine engine)
    {
        this.engine = engine;
    }
}
public class BackToMenuController : MonoBehaviour
{
    public void backToMainMenu()
    {
        GlobalFunction.showIntersitialAds();
        SceneSwitch.loadMainScene();
    }

    public void backToMapMenu()
    {
        GlobalFunction.showIntersitialAds();
        SceneSwitch.loadParentScene();
    }

    void Update()
    {
        // The Escape key, which is the Android back button, returns to the map menu, ad included.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            backToMapMenu();
        }
    }
}
