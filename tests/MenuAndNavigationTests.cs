/*
 * Drives the start menu and SceneSwitch. StartScene() rebuilds the start canvas with an ask panel
 * and the ads host. Tests then call menu buttons or SceneSwitch directly and check the loaded
 * scene, saved map and level ids, gravity, banner and interstitial state, and messages written to
 * log. Each scene switch is followed by Frames() before ActiveScene is read, since the scene
 * changes only on the next frame.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuAndNavigationTests : GameTest
{
    /// <summary>
    /// Set by StartScene so a test can find the ask panel after the call.
    /// </summary>
    Canvas canvas;

    /// <summary>The start scene: its canvas with the controller and the ask panel, and the ads host.</summary>
    StartSceneController StartScene()
    {
        AddLoadingPrefab();
        new GameObject("ShowAdmob").AddComponent<ShowAdmob>();
        canvas = MakeCanvas();
        // The ask panel gets one template Button with a Text child; it is hidden only after
        // AskPanelController is attached.
        GameObject panel = Make("AskPanel", Make("Content", canvas.transform).transform);
        GameObject template = Make("Button", Make("Buttons", Make("Board", panel.transform).transform).transform, typeof(Button));
        Make("Text", template.transform, typeof(Text));
        panel.AddComponent<AskPanelController>();
        panel.SetActive(false);
        return canvas.gameObject.AddComponent<StartSceneController>();
    }

    [Fact]
    public void StartMenuPlaysAsksBeforeQuittingAndRates()
    {
        StartSceneController start = StartScene();
        Frames();
        GameGlobalEnviroment.mapID = 2;
        // Playing from the start menu goes to MapsMenu and clears both map and level ids to -1,
        // whatever map was set before.
        start.PlayButton();
        Frames();
        Assert.Equal("MapsMenu", ActiveScene);
        Assert.Equal((-1, -1), (GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID));

        start = StartScene();
        // Exit only asks: the panel shows Cancel and OK, and Cancel logs no quit; the second ask
        // is answered with OK, which does quit.
        start.exitButton();
        Transform buttons = canvas.transform.Find("Content/AskPanel/Board/Buttons");
        Assert.True(buttons.parent.parent.gameObject.activeSelf);
        var shown = buttons.Cast<Transform>().Where(b => b.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { "Cancel", "OK" }, shown.Select(b => b.GetComponentInChildren<Text>().text));
        shown[0].GetComponent<Button>().onClick.Invoke();
        Assert.DoesNotContain("Quit", log.ToString());
        start.exitButton();
        buttons.Find("OK").GetComponent<Button>().onClick.Invoke();
        Assert.Contains("[Application] Quit", log.ToString());

        // Rate opens the store page through OpenURL, which the log records.
        start.rateButton();
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.games.android.physic.brains.box", log.ToString());
    }

    [Fact]
    public void FirstRunGivesCoinsOnceAndCoinBoardCountsUp()
    {
        // The first read grants the 150 starting coins; the second read shows they were not
        // granted again.
        Assert.Equal(150, GamePref.getCoin());
        Assert.Equal(150, GamePref.getCoin());
        GameObject board = Make("CoinBoard", MakeCanvas().transform);
        Text label = Make<Text>("Text", board.transform);
        CoinBoardController coinBoard = board.AddComponent<CoinBoardController>();
        // The label is filled as soon as the controller is added, before any frame runs.
        Assert.Equal("150", label.text);
        Frames();
        GamePref.addCoin(100);
        // updateUI(0, 1) counts the label up from 150 to 250: half a second in it shows a value
        // strictly between, and by 1.1 s it reads 250.
        coinBoard.updateUI(0f, 1f);
        Seconds(0.5f);
        Assert.InRange(int.Parse(label.text), 151, 249);
        Seconds(0.6f);
        Assert.Equal("250", label.text);
        // Spending more than the balance leaves 0, not a negative count.
        GamePref.addCoin(-1000);
        Assert.Equal(0, GamePref.getCoin());
    }

    [Fact]
    public void SpecialLevelsTakeTheirOwnSceneAndPrefab()
    {
        // The special list uses 1-based level numbers, so number 3 is index 2, which takes
        // Boss_Playing and BossLevel_3. Index 3 falls back to the map's own scene and MapLevel_4,
        // the prefix plus index + 1.
        var map = new GameSceneList.MapInformation("Map", "Image", "Sound", "Map_Scene", "Map_Playing", "MapLevel_", 10, 2)
            .addLevel("BossLevel_", "Boss_Playing", new[] { 3 }, true);
        Assert.Equal(("Boss_Playing", "BossLevel_3"), (map.getLevelScene(2), map.getLevelPrefab(2)));
        Assert.Equal(("Map_Playing", "MapLevel_4"), (map.getLevelScene(3), map.getLevelPrefab(3)));
    }

    /// <summary>
    /// A normal level loads its playing scene. On map 1, level 200 is clamped to 105, and map 9 is
    /// clamped to 2. Level -1 opens the map scene. Map -1 opens MapsMenu and keeps the level id as
    /// given. Before the frame the loading prefab is under the higher-order canvas, gravity is back
    /// to (0, -9.81), and the banner shows only for menus.
    /// </summary>
    [Theory]
    [InlineData(0, 5, "Map1_Playing", 0, 5)]
    [InlineData(1, 200, "Map4_Playing", 1, 105)]
    [InlineData(9, -1, "Map1_Scene", 2, -1)]
    [InlineData(-1, 3, "MapsMenu", -1, 3)]
    public void LoadSceneChoosesClampsAndSavesTheScene(int map, int level, string scene, int mapAfter, int levelAfter)
    {
        StartScene();
        SceneSwitch.loadMainScene();
        Frames();
        Canvas top = MakeCanvas("Top", 5);
        MakeCanvas();
        Physics2D.gravity = new Vector2(3, 0);
        SceneSwitch.loadScene(map, level);
        Assert.Equal((mapAfter, levelAfter), (GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID));
        Assert.NotNull(top.transform.Find("Loading(Clone)"));
        Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);
        Assert.Equal(level < 0 || map < 0, BannerView.Latest.IsShown);
        Frames();
        Assert.Equal(scene, ActiveScene);
        // A chosen level is saved per map; when only a map is chosen, it is saved as the playing
        // map.
        if (levelAfter >= 0 && mapAfter >= 0) Assert.Equal(levelAfter, GamePref.getMapPlayingLevel(mapAfter));
        else if (mapAfter >= 0) Assert.Equal(mapAfter, GamePref.getPlayingMap());
    }

    [Fact]
    public void NextParentReloadBackAndAdminFollowTheirRules()
    {
        StartScene();
        Frames();
        SceneSwitch.loadScene(0, 139);
        // 139 is the last of map 0's 140 levels, so next keeps 139.
        SceneSwitch.loadNextLevel();
        Assert.Equal(139, GameGlobalEnviroment.levelID);
        SceneSwitch.loadParentScene();
        Frames();
        Assert.Equal(("Map1_Scene", -1), (ActiveScene, GameGlobalEnviroment.levelID));

        StartScene();
        // Reload restores gravity and reloads the scene left active, here Map1_Scene.
        Physics2D.gravity = new Vector2(3, 0);
        SceneSwitch.reloadCurrentScene();
        Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);
        Frames();
        Assert.Equal("Map1_Scene", ActiveScene);

        StartScene();
        canvas.gameObject.AddComponent<BackToMenuController>();
        Frames();
        // Escape with BackToMenuController reaches MapsMenu within two frames, clears the map id
        // and shows one interstitial.
        Input.SetKey(KeyCode.Escape, true);
        Frames();
        Frames();
        Assert.Equal(("MapsMenu", -1), (ActiveScene, GameGlobalEnviroment.mapID));
        Assert.Equal(1, InterstitialAd.ShownCount);

        new GameObject("Admin").AddComponent<AdminButtonController>().openAdminScene();
        Frames();
        Assert.Equal("AdminScene", ActiveScene);
    }

    [Theory]
    [InlineData(new[] { -1, -1, -1 }, new[] { true, true, false })]
    [InlineData(new[] { 3, -1, -1, -1 }, new[] { true, true, false, false })]
    [InlineData(new[] { 3, 2, 0, -1, -1 }, new[] { true, true, true, true, false })]
    [InlineData(new[] { 3, -1, -2, -1 }, new[] { true, true, true, false })]
    [InlineData(new[] { -1, -1, -1, 1 }, new[] { true, true, false, true })]
    public void LevelIsAvailableByPreOpenCountAndPlayedLevels(int[] stars, bool[] available)
    {
        // Stars for map 2 are written straight into PlayerPrefs under S2.<level>; -1 is skipped so
        // that key stays unset. In these cases the first two levels are always available. Level 3
        // opens once levels 0, 1 and 2 all have stars, -2 opens a level, and a level with stars is
        // available itself.
        for (int l = 0; l < stars.Length; l++)
            if (stars[l] != -1) UnityEngine.PlayerPrefs.SetInt("S2." + l, stars[l]);
        for (int l = 0; l < available.Length; l++)
            Assert.Equal(available[l], SceneSwitch.isLevelAvailable(2, l));
    }
}
