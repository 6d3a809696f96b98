/*
 * Exercises the map-selection and level-selection screens. Each test builds a small hierarchy of
 * named objects and attaches the controller under test. It seeds coins, stars or map progress
 * through GamePref and GameGlobalEnviroment, then advances frames or seconds. The assertions check
 * active objects, sprite names, scroll positions and the scene that ends up loaded. Every test
 * calls Scene() first, so the loading prefab, the ShowAdmob host and a canvas exist before any
 * controller starts. Object names and nesting matter, since the assertions look parts up by path.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MapsTests : GameTest
{
    /// <summary>
    /// Shared setup: the loading prefab, an object named Ads carrying ShowAdmob, and the canvas
    /// each test hangs its objects on.
    /// </summary>
    static Canvas Scene()
    {
        AddLoadingPrefab();
        Make<ShowAdmob>("Ads");
        return MakeCanvas();
    }

    /// <summary>
    /// Fires the button's listeners directly, with no pointer event or raycast involved.
    /// </summary>
    static void Click(Transform t) => t.GetComponent<Button>().onClick.Invoke();
    static Sprite Art(string name) => Resources.Load<Sprite>(name);

    /// <summary>
    /// Builds a scroll view that is width wide and 100 high; its content holds pages children
    /// placed gap apart along x, so 4 pages with gap 400 sit at x 0, 400, 800 and 1200.
    /// </summary>
    static ScrollRect Scroll(Transform parent, int pages, float gap, float width = 300)
    {
        var view = Make<ScrollRect>("View", parent);
        ((RectTransform)view.transform).sizeDelta = new Vector2(width, 100);
        var content = Make("Content", view.transform);
        view.content = (RectTransform)content.transform;
        for (int i = 0; i < pages; i++)
            ((RectTransform)Make("P" + i, content.transform).transform).anchoredPosition = new Vector2(i * gap, 0);
        return view;
    }

    /// <summary>
    /// World-space x of the scroll content; showing the page at x 800 puts this at -800.
    /// </summary>
    static float ContentX(ScrollRect s) => s.content.position.x;

    /// <summary>
    /// Each row seeds levels 0 and 1 of map 0, then makes map 1 require level 1 with 3 stars on map
    /// req, where -1 means no required map. No requirement opens it, and so do 3 and 0 stars. With
    /// 2 and 0 stars it stays locked. With 3 stars and level 1 unplayed it stays locked and loses
    /// the Buttons child. Buying it opens it and removes Buttons. A pre-opened level 0 with 3 stars
    /// on level 1 opens it.
    /// </summary>
    [Theory]
    [InlineData(-1, -1, -1, false, false, true)]
    [InlineData(0, 3, 0, false, false, true)]
    [InlineData(0, 2, 0, false, true, true)]
    [InlineData(0, 3, -1, false, true, false)]
    [InlineData(0, -1, -1, true, false, false)]
    [InlineData(0, -2, 3, false, false, true)]
    public void MapButton_LocksByRequiredLevelAndStars_OrBought(int req, int star0, int star1, bool bought, bool locked, bool buttons)
    {
        Canvas canvas = Scene();
        // -2 pre-opens the level, 0 or more adds that many stars, and -1 leaves the level
        // untouched.
        foreach (var (l, s) in new[] { (0, star0), (1, star1) })
            if (s == -2) GamePref.preopenLevel(0, l); else if (s >= 0) GamePref.addStar(0, l, s);
        if (bought) GamePref.setMapPreOpen(1);
        var panel = Make("Unlock", canvas.transform);
        // The unlock panel starts hidden; a click on a locked map is expected to show it.
        panel.SetActive(false);
        Make("Buttons", Make("Content", Make("Board", panel.transform).transform).transform);
        var go = Make("Map", canvas.transform, typeof(Button));
        Make("Lock", go.transform);
        var map = go.AddComponent<MapButtonController>();
        map.unlockPanel = panel.transform;
        (map.mapID, map.requireMapID, map.requireLevel, map.requireStar) = (1, req, 1, 3);
        // One frame lets the button settle its lock state before the Lock child and the Buttons
        // child are checked.
        Frames(1);
        Assert.Equal(locked, go.transform.Find("Lock").gameObject.activeSelf);
        // buttons records whether Board/Content/Buttons still exists after that first frame.
        Assert.Equal(buttons, panel.transform.Find("Board/Content/Buttons") != null);
        Click(go.transform);
        Frames(1);
        // A locked click only shows the panel and leaves scene and map id as they were; an
        // unlocked click loads Map1_Scene with map id 1.
        Assert.Equal(locked, panel.activeSelf);
        Assert.Equal(locked ? "StartMenu" : "Map1_Scene", ActiveScene);
        Assert.Equal(locked ? -1 : 1, GameGlobalEnviroment.mapID);
    }

    /// <summary>
    /// The balance is the starting 150 plus extra, and the map costs 200. With extra 100 the
    /// balance of 250 drops to 50 and map 2 opens. With extra 0 nothing is spent and an iTween is
    /// added to the coin board instead.
    /// </summary>
    [Theory]
    [InlineData(0, false)]
    [InlineData(100, true)]
    public void PreOpenMap_BuysWithCoinsOrShakesTheBoard(int extra, bool bought)
    {
        Canvas canvas = Scene();
        GamePref.addCoin(extra);
        var board = Make("Coins", canvas.transform);
        Make<Text>("Text", board.transform);
        board.AddComponent<CoinBoardController>();
        // The argument string carries the map id and the price, 2 and 200, as the map and coin
        // assertions show.
        Scroll(canvas.transform, 1, 0).gameObject.AddComponent<MapsPanelController>().preOpenMap("2_200");
        Frames(1);
        Assert.Equal(bought, GamePref.isMapPreOpen(2));
        Assert.Equal(bought ? 50 : 150, GamePref.getCoin());
        Assert.Equal(!bought, board.GetComponent<iTween>() != null);
        Assert.Equal(bought ? "Map1_Scene" : "StartMenu", ActiveScene);
        Assert.Equal(bought ? 2 : -1, GameGlobalEnviroment.mapID);
    }

    [Fact]
    public void MapsMenu_UserMadeAndBack()
    {
        Canvas canvas = Scene();
        GamePref.setPlayingMap(2);
        // Opening user-made levels switches scene and resets the saved playing map to -1.
        Make<MapsPanelController>("Maps", canvas.transform).openUserMade();
        Frames(1);
        Assert.Equal("UMLevelSelect", ActiveScene);
        Assert.Equal(-1, GamePref.getPlayingMap());
        // Scene() again gives the back button a new loading prefab, ads host and canvas for the
        // second switch.
        Scene();
        Make<MapsMenuButtonController>("Back").backButton();
        Frames(1);
        Assert.Equal("StartMenu", ActiveScene);
    }

    /// <summary>
    /// With map 2 last played, the panel must bring page 2 to the origin, but only once that page
    /// has been given a size.
    /// </summary>
    [Fact]
    public void MapsPanel_CentresLastPlayedMapOnceSized()
    {
        Canvas canvas = Scene();
        GamePref.setPlayingMap(2);
        ScrollRect view = Scroll(canvas.transform, 4, 400);
        view.gameObject.AddComponent<MapsPanelController>();
        // After the first frame the content has not moved yet.
        Frames(1);
        Assert.Equal(0, ContentX(view));
        ((RectTransform)view.content.GetChild(2)).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300);
        Assert.Equal(-800, ContentX(view), 1);
    }

    /// <summary>
    /// Three pages 75 apart in a 400-wide view scale to 1, 0.75 and 0.5. In this setup the page at
    /// the origin keeps full size and each further 75 units takes off 0.25.
    /// </summary>
    [Fact]
    public void ChildScale_ShrinksChildrenByDistanceFromCentre()
    {
        Canvas canvas = Scene();
        ScrollRect view = Scroll(canvas.transform, 3, 75, 400);
        view.gameObject.AddComponent<ScrollRectChildScale>();
        Frames(1);
        // The event is raised by hand so the scales are recomputed without any real scrolling.
        view.onValueChanged.Invoke(Vector2.zero);
        Assert.Equal(new[] { 1f, 0.75f, 0.5f }, view.content.Cast<Transform>().Select(c => c.localScale.x).ToArray());
    }

    /// <summary>
    /// Builds the level-select hierarchy. A ScrollRect's Levels row holds ClampLeft, one
    /// LevelLayout page with a single Level template, and ClampRight. Left and Right arrows sit
    /// under Button, and a hidden AskPanel holds one template button under Buttons. The Level
    /// template carries the open, locked and star sprites whose names the tests read back.
    /// </summary>
    static GameMap_LevelPanelController LevelPanel(Canvas canvas, int perPage)
    {
        var content = Make("Content", canvas.transform);
        var panel = Make<ScrollRect>("Panel", content.transform);
        var levels = Make("Levels", panel.transform, typeof(HorizontalLayoutGroup));
        panel.content = (RectTransform)levels.transform;
        Make("ClampLeft", levels.transform);
        var level = Make("Level", Make("LevelLayout", levels.transform).transform);
        Make("ClampRight", levels.transform);
        var button = Make("Button", level.transform, typeof(Image), typeof(Button));
        Make<Text>("Text", button.transform);
        Make<Image>("Star", button.transform);
        var info = level.AddComponent<GameMap_LevelButtonController>();
        (info._levelEnabled, info._levelLocked) = (Art("open"), Art("locked"));
        info.starSprite = new[] { Art("s0"), Art("s1"), Art("s2"), Art("s3") };
        var arrows = Make("Button", panel.transform);
        Make("Left", arrows.transform);
        Make("Right", arrows.transform);
        var ask = Make("AskPanel", content.transform);
        ask.SetActive(false);
        var board = Make("Board", ask.transform);
        Make("Close", board.transform, typeof(Button));
        Make<Text>("LevelName", board.transform);
        Make<Text>("Text", Make("Button", Make("Buttons", board.transform).transform, typeof(Button)).transform);
        ask.AddComponent<AskPanelController>();
        // The panel controller is added last, once the whole hierarchy exists; perPage sets how
        // many levels each page holds.
        var controller = panel.gameObject.AddComponent<GameMap_LevelPanelController>();
        controller.itemPerLayout = perPage;
        return controller;
    }

    /// <summary>
    /// Level objects are named from 1, so index i looks up "Level " + (i + 1) and returns its
    /// Button child; Single throws if that name is missing or repeated.
    /// </summary>
    static Transform Level(Component panel, int i) => panel.GetComponentsInChildren<GameMap_LevelButtonController>().Single(l => l.name == "Level " + (i + 1)).transform.Find("Button");

    [Fact]
    public void LevelPanel_OpensLevelsBySceneSwitchRule_AndPages()
    {
        Canvas canvas = Scene();
        GameGlobalEnviroment.mapID = 0;
        // Map 0 gets played levels 0, 1, 2 and 6 plus a pre-opened level 9, and is paged 50 at a
        // time in a 1600-wide panel.
        foreach (var (l, s) in new[] { (0, 3), (1, 1), (2, 0), (6, 2) }) GamePref.addStar(0, l, s);
        GamePref.preopenLevel(0, 9);
        var panel = LevelPanel(canvas, 50);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(1600, 100);
        ((RectTransform)panel.transform.Find("Levels/LevelLayout")).sizeDelta = new Vector2(1024, 100);
        Frames(1);
        // Three pages hold 50, 50 and 40 levels, 140 in all. Each page is 1280 wide and each clamp
        // 160, so clamp, page and clamp together span the 1600-wide panel.
        Assert.Equal(new[] { "ClampLeft", "LevelLayout0", "LevelLayout 2", "LevelLayout 3", "ClampRight" },
            panel.transform.Find("Levels").Cast<Transform>().Select(t => t.name));
        Assert.Equal(new[] { 160f, 1280, 1280, 1280, 160 }, panel.transform.Find("Levels").Cast<Transform>().Select(t => ((RectTransform)t).rect.width));
        Assert.Equal(new[] { 50, 50, 40 }, panel.transform.Find("Levels").Cast<Transform>().Skip(1).Take(3).Select(t => t.childCount));
        // A level counts as open when its button shows the open sprite; this must match
        // SceneSwitch.isLevelAvailable for all 140, which here opens 0 to 3, 6 and 9.
        bool[] open = Enumerable.Range(0, 140).Select(i => Level(panel, i).GetComponent<Image>().sprite.name == "open").ToArray();
        Assert.Equal(Enumerable.Range(0, 140).Select(i => SceneSwitch.isLevelAvailable(0, i)), open);
        Assert.Equal(new[] { 0, 1, 2, 3, 6, 9 }, Enumerable.Range(0, 140).Where(i => open[i]));
        // Star sprites follow the saved stars; level 3 (open but unplayed) and level 4 (locked)
        // both show s0.
        Assert.Equal(new[] { "s3", "s0", "s0", "s2" }, new[] { 0, 3, 4, 6 }.Select(i => Level(panel, i).Find("Star").GetComponent<Image>().sprite.name));
        // Labels are 1-based, so index 139 reads 140.
        Assert.Equal("140", Level(panel, 139).Find("Text").GetComponent<Text>().text);
        Assert.True(panel.transform.Find("Button/Left").gameObject.activeSelf);
        // Clicking open level 6 loads Map1_Playing and stores 6 as the level id.
        Click(Level(panel, 6));
        Frames(1);
        Assert.Equal("Map1_Playing", ActiveScene);
        Assert.Equal(6, GameGlobalEnviroment.levelID);
    }

    [Fact]
    public void LevelPanel_SinglePageHidesArrows()
    {
        Canvas canvas = Scene();
        GameGlobalEnviroment.mapID = 2;
        var panel = LevelPanel(canvas, 120);
        Frames(1);
        // With 120 per page on map 2, both arrows are expected to be hidden after the first frame.
        Assert.False(panel.transform.Find("Button/Left").gameObject.activeSelf);
        Assert.False(panel.transform.Find("Button/Right").gameObject.activeSelf);
    }

    /// <summary>
    /// Level 5 (index 4) of map 1 is locked, and unlocking costs 500. With 350 extra, the balance
    /// of 500 pays exactly, leaves 0 and saves the level as -2 (pre-opened). With no extra, the 150
    /// stays, the level stays -1 and the coin board gets an iTween.
    /// </summary>
    [Theory]
    [InlineData(0, false)]
    [InlineData(350, true)]
    public void LockedLevel_AsksAndBuysFor500Coins(int extra, bool bought)
    {
        Canvas canvas = Scene();
        GameGlobalEnviroment.mapID = 1;
        GamePref.addCoin(extra);
        var coins = Make("Coins", canvas.transform);
        Make<Text>("Text", coins.transform);
        coins.AddComponent<CoinBoardController>();
        var panel = LevelPanel(canvas, 50);
        Frames(1);
        Click(Level(panel, 4));
        Transform ask = canvas.transform.Find("Content/AskPanel");
        Assert.True(ask.gameObject.activeSelf);
        Assert.Equal("Unlock level 5 for 500 coins?", ask.Find("Board/LevelName").GetComponent<Text>().text);
        // The template button is expected to have been renamed Unlock and relabelled to match.
        Transform unlock = ask.Find("Board/Buttons/Unlock");
        Assert.Equal("Unlock", unlock.GetComponentInChildren<Text>().text);
        Click(unlock);
        Frames(1);
        Assert.Equal(bought ? -2 : -1, GamePref.getStarPerLevel(1, 4));
        Assert.Equal(bought ? 0 : 150, GamePref.getCoin());
        Assert.Equal(!bought, coins.GetComponent<iTween>() != null);
        Assert.Equal(bought ? "Map4_Playing" : "StartMenu", ActiveScene);
    }

    [Fact]
    public void PageButtons_AndDragEnd_SnapContentToPage()
    {
        Canvas canvas = Scene();
        // Four pages 300 apart in a 300-wide view. Each arrow moves one page within 0.3 s. Ending
        // a drag at -520 snaps to -600, the nearest page, since 520 / 300 is about 1.73.
        ScrollRect view = Scroll(canvas.transform, 4, 300);
        var arrows = Make("Arrows", view.transform);
        Make("Left", arrows.transform, typeof(Button));
        Make("Right", arrows.transform, typeof(Button));
        arrows.AddComponent<ScrollRectButtonController>();
        Frames(1);
        Click(arrows.transform.Find("Right"));
        Seconds(0.3f);
        Assert.Equal(-300, ContentX(view), 1);
        Click(arrows.transform.Find("Left"));
        Seconds(0.3f);
        Assert.Equal(0, ContentX(view), 1);
        view.content.position = new Vector3(-520, 0, 0);
        // OnEndDrag is called directly; the event data only needs the current event system.
        view.GetComponent<ScrollRectDrag>().OnEndDrag(new PointerEventData(EventSystem.current));
        Seconds(0.9f);
        Assert.Equal(-600, ContentX(view), 1);
    }

    [Fact]
    public void MapScene_ShowsTitle_AndBackGoesToMapsMenu()
    {
        Canvas canvas = Scene();
        GameGlobalEnviroment.mapID = 2;
        var title = Make<Text>("Title", canvas.transform);
        title.gameObject.AddComponent<Map1Scene_TitleController>();
        var music = Make("Music");
        music.SetActive(false);
        var go = Make("Buttons");
        // The Buttons object stays inactive until backgroundMusic is set, so the component's Awake
        // and OnEnable run only once that reference exists.
        go.SetActive(false);
        var buttons = go.AddComponent<Map1_SelectLevelButtons>();
        buttons.backgroundMusic = music.AddComponent<AutomaticLoopAudioController>();
        go.SetActive(true);
        Frames(1);
        // Map id 2 is shown as Map 3, since the title counts from 1.
        Assert.Equal("Map 3", title.text);
        buttons.backButton();
        Frames(1);
        Assert.Equal("MapsMenu", ActiveScene);
    }
}
