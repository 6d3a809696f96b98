/*
 * Tests for the daily bonus, coin board, rewarded videos, coin shop, sound toggle and audio
 * controllers. The helpers build UI hierarchies from slash paths, creating each missing level and
 * reusing existing ones, so controllers find the children they look up by name. Coin totals are
 * checked against a starting balance of 150. Video rewards are tracked in the "adsunity"
 * PlayerPrefs string as a day key, a colon and the day's view count, and Today builds that day
 * key.
 */
using System;
using System.Linq;
using OnePF;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class CoinsAndSoundTests : GameTest
{
    /// <summary>
    /// Year, month and day are joined without padding, so the string must match the game's own key
    /// exactly for the count to carry over.
    /// </summary>
    static string Today => DateTime.Now.Year + "" + DateTime.Now.Month + DateTime.Now.Day;

    /// <summary>
    /// Components go only on the last node of the path. Earlier segments are found or created as
    /// bare objects.
    /// </summary>
    static GameObject At(Transform root, string path, params Type[] components)
    {
        Transform t = root;
        foreach (string part in path.Split('/'))
            t = t.Find(part) ?? Make(part, t).transform;
        foreach (Type c in components) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    static Text Label(Transform root, string path) => root.Find(path).GetComponent<Text>();

    static CoinBoardController Board(Transform canvas)
    {
        GameObject board = Make("CoinBoard", canvas);
        At(board.transform, "Icon").transform.localPosition = new Vector3(400, 300);
        At(board.transform, "Text", typeof(Text));
        return board.AddComponent<CoinBoardController>();
    }

    /// <summary>
    /// Every part starts inactive, and Collected gets no Text. The Day node is the single item the
    /// test later expects to see as seven entries.
    /// </summary>
    static DailyBonusController Bonus(Transform canvas)
    {
        GameObject bonus = Make("DailyBonus", canvas);
        At(bonus.transform, "Background").SetActive(false);
        Transform panel = At(bonus.transform, "Panel").transform;
        At(panel, "Content/NumberOfCoin/TodayYouWon/NumberOfCoin", typeof(Text));
        At(panel, "Content/NumberOfCoin/CoinIcon").transform.localPosition = new Vector3(-100, 50);
        Transform day = At(panel, "Content/Items/Day").transform;
        foreach (string part in new[] { "Title", "CoinsOfThisDay", "Collected" })
            At(day, part, part == "Collected" ? new Type[0] : new[] { typeof(Text) }).SetActive(false);
        At(panel, "CollectedCoins/Coin").transform.parent.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);
        return bonus.AddComponent<DailyBonusController>();
    }

    /// <summary>
    /// The balance goes from 150 to 200 with the first day's 50. Day one shows Collected and has no
    /// Title, while day seven reads "Day 7" and "500 coins". The panel grows from below 0.2 to full
    /// scale by 0.25 s. On close, the coins fly near (150,175) and are removed within 2 s, the
    /// board reads 200, and a second bonus the same day removes itself without paying.
    /// </summary>
    [Fact]
    public void DailyBonusPaysTodayOnceShowsTheWeekAndFliesCoinsToTheBoardOnClose()
    {
        Canvas canvas = MakeCanvas();
        CoinBoardController board = Board(canvas.transform);
        DailyBonusController bonus = Bonus(canvas.transform);
        Frames();
        Assert.Equal(200, GamePref.getCoin());
        Transform panel = bonus.transform.Find("Panel"), items = panel.Find("Content/Items");
        Assert.Equal("50 coins today!", Label(panel, "Content/NumberOfCoin/TodayYouWon/NumberOfCoin").text);
        Assert.Equal(7, items.childCount);
        Assert.True(items.GetChild(0).Find("Collected").gameObject.activeSelf);
        Assert.Null(items.GetChild(0).Find("Title"));
        Assert.Equal("Day 7", Label(items.GetChild(6), "Title").text);
        Assert.Equal("500 coins", Label(items.GetChild(6), "CoinsOfThisDay").text);
        Assert.Null(items.GetChild(6).Find("Collected"));
        Assert.True(panel.gameObject.activeSelf && bonus.transform.Find("Background").gameObject.activeSelf);
        Assert.True(panel.localScale.x < 0.2f);
        Seconds(0.25f);
        Assert.Equal(Vector3.one, panel.localScale);

        bonus.closeButton();
        Transform coins = canvas.transform.Find("CollectedCoins");
        Seconds(0.35f);
        Assert.True(Vector3.Distance(new Vector3(150, 175), coins.position) < 1f);
        Assert.False(bonus);
        Seconds(2f);
        Assert.False(coins);
        Assert.Equal("200", board.GetComponentInChildren<Text>().text);

        DailyBonusController again = Bonus(canvas.transform);
        Frames();
        Assert.False(again);
        Assert.Equal(200, GamePref.getCoin());
    }

    /// <summary>
    /// Today's slot is (savedCount + 1) % 7. A count of -1 gives slot 0 and 50 coins, 5 gives slot
    /// 6 and 500, 6 wraps to slot 0 and 50, and 8 gives slot 2 and 150.
    /// </summary>
    [Theory]
    [InlineData(-1, 50)]
    [InlineData(5, 500)]
    [InlineData(6, 50)]
    [InlineData(8, 150)]
    public void DailyBonusRewardFollowsTheSevenDayCycle(int savedCount, int reward)
    {
        PlayerPrefs.SetInt("RWCount", savedCount);
        DailyBonusController bonus = Bonus(MakeCanvas().transform);
        Frames();
        Assert.Equal(150 + reward, GamePref.getCoin());
        Assert.Equal(reward + " coins today!", Label(bonus.transform, "Panel/Content/NumberOfCoin/TodayYouWon/NumberOfCoin").text);
        Assert.True(bonus.transform.Find("Panel/Content/Items").GetChild((savedCount + 1) % 7).Find("Collected").gameObject.activeSelf);
    }

    /// <summary>
    /// The ad, ad manager and purchase objects exist before the menu so that its first frames can
    /// find them.
    /// </summary>
    static StartSceneController StartMenu(out CoinBoardController board)
    {
        Make<ShowAdmob>("ShowAdmob");
        Make<AdManager>("AdManager");
        Make<PurchaseInappHandler>("PurchaseInappHandler");
        Canvas canvas = MakeCanvas();
        board = Board(canvas.transform);
        var menu = canvas.gameObject.AddComponent<StartSceneController>();
        Frames();
        return menu;
    }

    /// <summary>
    /// The payment depends on the day's view count and the result. A finished first view pays 100,
    /// and so does the fourth, but the fifth pays 50. A failed fourth pays 50 and a failed eighth
    /// pays 10. A skipped view pays nothing and leaves the count alone. A saved key from another
    /// day resets the count to 1.
    /// </summary>
    [Theory]
    [InlineData(null, ShowResult.Finished, 100, 1)]
    [InlineData("T:3", ShowResult.Finished, 100, 4)]
    [InlineData("T:4", ShowResult.Finished, 50, 5)]
    [InlineData("T:3", ShowResult.Failed, 50, 4)]
    [InlineData("T:7", ShowResult.Failed, 10, 8)]
    [InlineData("T:2", ShowResult.Skipped, 0, 2)]
    [InlineData("20001231:9", ShowResult.Finished, 100, 1)]
    public void VideoButtonPaysByTheDaysViewCount(string saved, ShowResult result, int paid, int count)
    {
        // "T" is replaced by Today's key, so the saved count counts as today's.
        if (saved != null) PlayerPrefs.SetString("adsunity", saved.Replace("T", Today));
        StartSceneController menu = StartMenu(out CoinBoardController board);
        Advertisement.NextShowResultForTest = result;
        menu.everyPlayButton();
        Seconds(1.6f);
        Assert.Equal(150 + paid, GamePref.getCoin());
        Assert.Equal(150 + paid + "", board.GetComponentInChildren<Text>().text);
        Assert.Equal(Today + ":" + count, PlayerPrefs.GetString("adsunity"));
    }

    /// <summary>
    /// The first ShowAd call pays nothing and the second pays. The view count rises by exactly one,
    /// so 0 prior views pay 100 and 4 pay 50.
    /// </summary>
    [Theory]
    [InlineData(0, 100)]
    [InlineData(4, 50)]
    public void AdMobRewardedVideoPaysThroughItsEvent(int views, int paid)
    {
        PlayerPrefs.SetString("adsunity", Today + ":" + views);
        Make<AdManager>("AdManager");
        ShowAdmob admob = Make<ShowAdmob>("ShowAdmob");
        Frames();
        int got = 0;
        var onReward = new GlobalFunction.IntEvent();
        onReward.AddListener(n => got += n);
        admob.ShowAd(onReward);
        Assert.Equal(0, got);
        admob.ShowAd(onReward);
        Assert.Equal(paid, got);
        Assert.Equal(Today + ":" + (views + 1), PlayerPrefs.GetString("adsunity"));
    }

    static void ShopPrefab()
    {
        GameObject shop = Make("ShopCoins");
        shop.SetActive(false);
        Transform coins = At(shop.transform, "Panel/Coins").transform;
        At(coins, "NumberOfCoins", typeof(Text));
        At(coins, "Icon").transform.localPosition = new Vector3(300, 200);
        for (int n = 0; n < 5; n++)
            At(shop.transform, "Panel/Content/Pack" + n + "/Preview/Icon").transform.position = new Vector3(-200 + 100 * n, -100);
        shop.AddComponent<Animation>();
        var sim = At(shop.transform, "CoinSim").AddComponent<CollectedCoinController>();
        At(sim.transform, "Coin");
        shop.AddComponent<ShopCoinController>().collectedCoinSimulate = sim;
        Resources.Add("ShopCoins", shop);
    }

    /// <summary>
    /// Pressing the shop button again keeps a single shop and rewinds its animation to 0. A
    /// purchase only credits coins once purchasesSucceedForTest is set. Pack 2 then adds 8000,
    /// taking 150 to 8150. The label keeps reading 150 until the coin has flown and been removed.
    /// </summary>
    [Fact]
    public void ShopOpensOnceRestartsItsAnimAndAddsAPaidPackWithAFlyingCoin()
    {
        ShopPrefab();
        StartSceneController menu = StartMenu(out _);
        menu.shopCoinButton();
        Frames();
        ShopCoinController shop = UnityEngine.Object.FindObjectOfType<ShopCoinController>();
        Animation anim = shop.GetComponent<Animation>();
        Assert.True(shop.gameObject.activeSelf && anim.IsPlaying("Anim"));
        Text label = Label(shop.transform, "Panel/Coins/NumberOfCoins");
        Assert.Equal("150", label.text);
        anim["Anim"].normalizedTime = 0.5f;
        menu.shopCoinButton();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ShopCoinController>());
        Assert.Equal(0f, anim["Anim"].normalizedTime);

        shop.TouchButton(2);
        Assert.Contains("purchaseProduct physicbox_product_pelsarex_599", log.ToString());
        Assert.Equal(150, GamePref.getCoin());
        OpenIAB.purchasesSucceedForTest = true;
        shop.TouchButton(2);
        Assert.Equal(8150, GamePref.getCoin());
        Transform coin = shop.transform.Find("CoinSim(Clone)");
        Seconds(0.35f);
        Assert.True(Vector3.Distance(new Vector3(150, 50), coin.position) < 1f);
        Assert.Equal("150", label.text);
        Seconds(2f);
        Assert.False(coin);
        Assert.Equal("8150", label.text);
    }

    /// <summary>
    /// Each pack index maps to its own SKU suffix and coin amount, and the consume call is logged
    /// with that SKU.
    /// </summary>
    [Theory]
    [InlineData(0, "099", 1000)]
    [InlineData(1, "299", 3500)]
    [InlineData(3, "999", 13000)]
    [InlineData(4, "2999", 40000)]
    public void EachPackAsksForItsSkuAndPaysItsCoins(int pack, string sku, int coins)
    {
        ShopPrefab();
        StartSceneController menu = StartMenu(out _);
        menu.shopCoinButton();
        Frames();
        OpenIAB.purchasesSucceedForTest = true;
        UnityEngine.Object.FindObjectOfType<ShopCoinController>().TouchButton(pack);
        Assert.Contains("consumeProduct physicbox_product_pelsarex_" + sku, log.ToString());
        Assert.Equal(150 + coins, GamePref.getCoin());
    }

    /// <summary>
    /// After close, showShopCoin reactivates the same instance and restarts its animation instead
    /// of making a second shop.
    /// </summary>
    [Fact]
    public void CoinBoardOpensTheShopOnceAndReopensItAfterClose()
    {
        ShopPrefab();
        CoinBoardController board = Board(MakeCanvas().transform);
        Frames();
        board.showShopCoin();
        ShopCoinController shop = UnityEngine.Object.FindObjectOfType<ShopCoinController>();
        Animation anim = shop.GetComponent<Animation>();
        anim["Anim"].normalizedTime = 0.5f;
        shop.close();
        board.showShopCoin();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ShopCoinController>());
        Assert.True(shop.gameObject.activeSelf && anim.IsPlaying("Anim"));
        Assert.Equal(0f, anim["Anim"].normalizedTime);
    }

    /// <summary>
    /// Turning sound off sets the volume to 0 and "M" to 2. Turning it on sets them back to 1 and
    /// 1, and the sprite follows each time.
    /// </summary>
    [Fact]
    public void SoundButtonTurnsSoundOffAndOn()
    {
        var button = Make<SoundButtonController>("Sound", MakeCanvas().transform, typeof(Image), typeof(Button));
        button.soundOn = Resources.Load<Sprite>("on");
        button.soundOff = Resources.Load<Sprite>("off");
        Frames();
        Image image = button.GetComponent<Image>();
        Assert.Same(button.soundOn, image.sprite);
        button.GetComponent<Button>().onClick.Invoke();
        Assert.Equal((0f, 2, button.soundOff), (AudioListener.volume, PlayerPrefs.GetInt("M"), image.sprite));
        button.GetComponent<Button>().onClick.Invoke();
        Assert.Equal((1f, 1, button.soundOn), (AudioListener.volume, PlayerPrefs.GetInt("M"), image.sprite));
    }

    /// <summary>
    /// SingleOrDefault throws if two sources hold the clip, so each lookup also asserts that no
    /// duplicate source exists.
    /// </summary>
    static AudioSource Playing(Component c, string clip) =>
        c.GetComponents<AudioSource>().SingleOrDefault(s => s.clip != null && s.clip.name == clip);

    /// <summary>
    /// A second controller of the same type removes itself. The 44100 samples at 44100 Hz make a
    /// one-second clip, and playAudio returns that length. Names match regardless of case.
    /// Replaying reuses the same source and makes it loop, and stopAudio destroys it, leaving only
    /// the original AudioSource.
    /// </summary>
    [Theory]
    [InlineData(typeof(GameMusicController))]
    [InlineData(typeof(GameSoundController))]
    public void AudioControllerPlaysReplaysAndStopsNamedTracks(Type type)
    {
        dynamic player = Make("Audio", null, typeof(AudioSource)).AddComponent(type);
        GameObject second = Make("Audio2", null, typeof(AudioSource));
        second.AddComponent(type);
        Resources.Add("Sounds/theme", AudioClip.Create("theme", 44100, 1, 44100, false));
        Assert.Equal(1f, (float)player.playAudio("Theme", "Sounds/theme", false));
        Frames();
        Assert.False(second);
        Component comp = (Component)player;
        AudioSource source = Playing(comp, "theme");
        Assert.False(source.loop);
        Seconds(1.1f);
        Assert.False(source.isPlaying);
        player.playAudio("THEME", "Sounds/theme");
        Assert.Same(source, Playing(comp, "theme"));
        Assert.True(source.isPlaying && source.loop);
        player.stopAudio("theme");
        Frames();
        Assert.False(source);
        Assert.Single(comp.GetComponents<AudioSource>());
    }

    [Fact]
    public void SoundControllerPlaysAOneShot()
    {
        var sound = Make<GameSoundController>("Sound", null, typeof(AudioSource));
        sound.playOneShot("Sounds/click");
        Assert.Equal("click", sound.GetComponent<AudioSource>().playedOneShots.Single().name);
    }

    /// <summary>
    /// Each track is one second long. The second track takes over after 1.01 s, and play cycles
    /// back to the first. Stopping clears the loop controller's instance and leaves no source
    /// playing.
    /// </summary>
    [Fact]
    public void MapBackgroundTracksPlayInTurnUntilStopped()
    {
        string[] tracks = GameSceneList.mapsInformation[0].backgroundMusics;
        foreach (string t in tracks) Resources.Add(t, AudioClip.Create(t, 44100, 1, 44100, false));
        var music = Make<GameMusicController>("Music", null, typeof(AudioSource));
        GameObject loop = Make("Loop");
        loop.SetActive(false);
        loop.AddComponent<AutomaticLoopAudioController>();
        Resources.Add("Loop", loop);
        loop.SetActive(true);
        GameObject host = Make("Levels");
        host.SetActive(false);
        host.AddComponent<Map1_SelectLevelButtons>().backgroundMusic = loop.GetComponent<AutomaticLoopAudioController>();
        host.SetActive(true);
        Frames();
        Assert.True(Playing(music, tracks[0]).isPlaying);
        Seconds(1.01f);
        Assert.True(Playing(music, tracks[1]).isPlaying);
        Assert.False(Playing(music, tracks[0]).isPlaying);
        Seconds(3.1f);
        Assert.True(Playing(music, tracks[0]).isPlaying);
        host.GetComponent<Map1_SelectLevelButtons>().stopBackgroundMusic();
        Seconds(2f);
        Assert.Null(AutomaticLoopAudioController.instance);
        Assert.DoesNotContain(music.GetComponents<AudioSource>(), s => s.isPlaying);
    }
}
