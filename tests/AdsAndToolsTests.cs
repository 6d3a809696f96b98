/*
 * Tests for ads, house ads, level logging, collider casting and line-crossing debug drawing, each
 * built in a fresh scene with GameTest helpers and checked against the shared log text. The
 * readonly field saved snapshots seven GlobalVariable ad settings when the instance is built, and
 * Dispose writes them back, so ad IDs and timers set by one test don't reach the next. House-ad
 * tests start a loopback HttpListener through Serve. It answers from a path-keyed dictionary that
 * the test may keep filling after the URL is known, because Json needs that URL to build the icon
 * links.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdsAndToolsTests : GameTest, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own snapshot, taken before
    /// its body changes anything.
    /// </summary>
    readonly (string, string, string, bool, string, string, float) saved = Settings;
    HttpListener server;

    static (string, string, string, bool, string, string, float) Settings
    {
        get => (GlobalVariable.banneradmob, GlobalVariable.interadmob, GlobalVariable.mediationinteradmob, GlobalVariable.mediationadmob,
                GlobalVariable.mediationrewardedvideoadmob, GlobalVariable.unityadsrewardvideo, GlobalVariable.timerad);
        set => (GlobalVariable.banneradmob, GlobalVariable.interadmob, GlobalVariable.mediationinteradmob, GlobalVariable.mediationadmob,
                GlobalVariable.mediationrewardedvideoadmob, GlobalVariable.unityadsrewardvideo, GlobalVariable.timerad) = value;
    }

    /// <summary>
    /// Because the class lists IDisposable again, this hiding method becomes the interface
    /// implementation. Closing the server first makes the pending GetContextAsync fail, and the
    /// loop's catch then ends its task. The settings are restored before base cleanup runs.
    /// </summary>
    public new void Dispose()
    {
        server?.Close();
        Settings = saved;
        base.Dispose();
    }

    /// <summary>
    /// Binding a TcpListener to port 0 makes the OS choose a free port. That port is read, released
    /// and reused as the HttpListener prefix.
    /// </summary>
    string Serve(Dictionary<string, byte[]> files)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // The loop captures its own listener reference instead of reading the field.
        HttpListener s = server;
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = await s.GetContextAsync(); } catch { return; }
                // AbsolutePath keeps the leading slash, so the keys must look like "/a.png". The
                // dictionary is read on each request, so entries added after Serve returns are
                // still served.
                if (files.TryGetValue(c.Request.Url.AbsolutePath, out byte[] b)) c.Response.OutputStream.Write(b);
                else c.Response.StatusCode = 404;
                c.Response.Close();
            }
        });
        return url;
    }

    static byte[] Json(string u) => System.Text.Encoding.UTF8.GetBytes($$"""
        {"idad":"7","jdiad":[{"linkimage":"{{u}}a.png","linkdownload":"market://a","namegame":"Alpha","promotext":"Play A"},
        {"linkimage":"{{u}}b.png","linkdownload":"market://b","namegame":"Beta","promotext":"Play B"}],
        "admob":{"banner":"bn","interads":"in","intermediation":"im","rewardedmediation":"rm","mediation":"true"},
        "unityads":{"rewardvideo":"uv"},"timer":"45"}
        """);

    /// <summary>
    /// Split makes one more piece than there are non-overlapping matches. For example, "xAyA" split
    /// on "A" gives three pieces, so the count is 2.
    /// </summary>
    static int Count(string s, string part) => s.Split(part).Length - 1;

    static ShowAdmob MakeAdmob() => Make("Admob").AddComponent<ShowAdmob>();

    /// <summary>
    /// The interstitial takes interadmob ("in") when mediation is off and mediationinteradmob
    /// ("im") when it is on. The banner always takes banneradmob.
    /// </summary>
    [Theory, InlineData(false, "in"), InlineData(true, "im")]
    public void AdmobRequestsAdsAtStartAndShowsOrHidesBanner(bool mediation, string inter)
    {
        (GlobalVariable.banneradmob, GlobalVariable.interadmob, GlobalVariable.mediationinteradmob, GlobalVariable.mediationadmob) = ("bn", "in", "im", mediation);
        MakeAdmob();
        Frames();
        Assert.Equal("bn", BannerView.Latest.AdUnitId);
        Assert.Equal(inter, InterstitialAd.Latest.AdUnitId);
        GlobalFunction.showAds(false);
        Assert.False(BannerView.Latest.IsShown);
        GlobalFunction.showAds(true);
        Assert.True(BannerView.Latest.IsShown);
    }

    /// <summary>
    /// With timerad at 5, the first show succeeds and a fresh interstitial is loaded at once. A
    /// call 4.9 s later is refused, and one at 5.1 s shows, so the gap is measured from the last
    /// show.
    /// </summary>
    [Fact]
    public void InterstitialWaitsTimeradSecondsSinceLastShown()
    {
        GlobalVariable.timerad = 5;
        MakeAdmob();
        Frames();
        InterstitialAd first = InterstitialAd.Latest;
        GlobalFunction.showIntersitialAds();
        Assert.Equal(1, InterstitialAd.ShownCount);
        Assert.NotSame(first, InterstitialAd.Latest);
        Assert.True(InterstitialAd.Latest.IsLoaded());
        Seconds(4.9f);
        GlobalFunction.showIntersitialAds();
        Assert.Equal(1, InterstitialAd.ShownCount);
        Seconds(0.2f);
        GlobalFunction.showIntersitialAds();
        Assert.Equal(2, InterstitialAd.ShownCount);
    }

    /// <summary>
    /// The ShowAdmob made after the scene load removes itself. The first survives the load, stays
    /// Instance and logs its init line only once.
    /// </summary>
    [Fact]
    public void SecondAdmobRemovesItselfAndFacebookInitsOnce()
    {
        ShowAdmob first = MakeAdmob();
        SceneManager.LoadScene("Map1_Scene");
        Frames();
        ShowAdmob second = MakeAdmob();
        Frames();
        Assert.True(second == null && first != null);
        Assert.Same(first, ShowAdmob.Instance);
        Assert.Equal(1, Count(log.ToString(), "[Facebook] Init"));
    }

    /// <summary>
    /// Name must be child 0 and Promo child 1, because Shown reads the labels by index. The shown
    /// texture height, 70 for a.png or 80 for b.png, tells which icon was loaded.
    /// </summary>
    static GameObject MakePromo()
    {
        GameObject promo = Make("iconlogoqagame", null, typeof(Animator), typeof(UI2DSprite), typeof(UIButton));
        Make<UILabel>("Name", promo.transform);
        Make<UILabel>("Promo", promo.transform);
        promo.GetComponent<UI2DSprite>().sprite2D = Sprite.Create(new Texture2D(230, 70), new Rect(0, 0, 230, 70), new Vector2(.5f, .5f));
        return promo;
    }

    static PELSAREXGlobal MakeHouseAds(string url, GameObject promo)
    {
        PELSAREXGlobal g = Make<PELSAREXGlobal>("Global");
        (g.url_ads, g.iconlogoqagame) = (url, promo);
        return g;
    }

    static string Shown(GameObject promo) => promo.transform.GetChild(0).GetComponent<UILabel>().text + "|" +
        promo.transform.GetChild(1).GetComponent<UILabel>().text + "|" + promo.GetComponent<UI2DSprite>().sprite2D.texture.height;

    /// <summary>
    /// Visibility is judged only by the Animator state name on layer 0.
    /// </summary>
    static bool Showing(GameObject promo) => promo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("iconlogogamebottomcenter");

    /// <summary>
    /// Three frames let the settings load. The first entry shown is Beta with its 80-high icon. It
    /// changes to Alpha between 9.9 s and 10.1 s. A click opens Alpha's link, logs it and hides the
    /// icon, which comes back 1.6 s later showing Beta. After hidemyad it stays hidden for 12 s.
    /// </summary>
    [Fact]
    public void HouseAdReadsSettingsShowsRefreshesAndOpensGame()
    {
        var files = new Dictionary<string, byte[]> { ["/a.png"] = new Texture2D(230, 70).EncodeToPNG(), ["/b.png"] = new Texture2D(240, 80).EncodeToPNG() };
        string u = Serve(files);
        files["/ads"] = Json(u);
        GameObject promo = MakePromo();
        PELSAREXGlobal g = MakeHouseAds(u + "ads", promo);
        Assert.Same(g, PELSAREXGlobal.Instance);
        Frames(3);
        Assert.Equal(("bn", "in", "im", true, "rm", "uv", 45f), Settings);
        Assert.Equal("Beta|Play B|80", Shown(promo));
        Assert.Same(promo.GetComponent<UI2DSprite>().sprite2D, promo.GetComponent<UIButton>().normalSprite2D);
        foreach (string s in new[] { "SetAnalyticsCollectionEnabled True", "SetUserProperty runphysicboxs = Google", "SetUserId physic_user_android" })
            Assert.Contains("[Firebase] " + s, log.ToString());
        GlobalFunction.showmyad();
        Assert.True(Showing(promo));
        Seconds(9.9f);
        Assert.Equal("Beta|Play B|80", Shown(promo));
        Seconds(0.2f);
        Assert.Equal("Alpha|Play A|70", Shown(promo));
        Assert.True(Showing(promo));
        g.calldownlinkgamemyad();
        Assert.Contains("OpenURL market://a", log.ToString());
        Assert.Contains("[Firebase] LogEvent click down game Alpha", log.ToString());
        Assert.False(Showing(promo));
        Seconds(1.6f);
        Assert.Equal("Beta|Play B|80", Shown(promo));
        Assert.True(Showing(promo));
        GlobalFunction.hidemyad();
        Seconds(12);
        Assert.False(Showing(promo));
    }

    /// <summary>
    /// No icons are served in either case. Without settings, none are copied. With settings but 404
    /// icons, showmyad must still not show the promo.
    /// </summary>
    [Theory, InlineData(false), InlineData(true)]
    public void HouseAdStaysHiddenWhenSettingsOrIconFailToLoad(bool adsServed)
    {
        var files = new Dictionary<string, byte[]>();
        string u = Serve(files);
        if (adsServed) files["/ads"] = Json(u);
        GameObject promo = MakePromo();
        MakeHouseAds(u + "ads", promo);
        Frames(3);
        Assert.Equal(adsServed, GlobalVariable.banneradmob == "bn");
        GlobalFunction.showmyad();
        Assert.False(Showing(promo));
    }

    /// <summary>
    /// The level object stays inactive until upperCanvas is set, so the controller's Awake runs
    /// with the canvas in place.
    /// </summary>
    [Fact]
    public void LevelLogsPlayingMap()
    {
        (GameGlobalEnviroment.mapID, GameGlobalEnviroment.levelID) = (1, 4);
        Canvas canvas = MakeCanvas();
        GameObject counter = Make("LevelCompleteCounter", canvas.transform);
        Make<UnityEngine.UI.Text>("Label", counter.transform);
        counter.AddComponent<LevelCompleteCounter>();
        var level = new GameObject("Level");
        level.SetActive(false);
        level.AddComponent<Map4_GameStateController>().upperCanvas = (RectTransform)canvas.transform;
        level.SetActive(true);
        Assert.Contains("[Firebase] LogEvent playing map 1 : level 4", log.ToString());
    }

    static Transform At(string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y);
        return go.transform;
    }

    /// <summary>
    /// The ball at (0,5) aims at the mouse at (10,5) with the button held. ColliderCastTest stops
    /// the dot at x=4, one unit short of the goal at 5. CastingColliderController passes the goal
    /// and stops at 7, one unit short of the wall at 8. In both cases the goal collider stays
    /// enabled.
    /// </summary>
    [Theory, InlineData(false, 4f), InlineData(true, 7f)]
    public void CastPutsDotAtFirstHitNotIgnored(bool casting, float x)
    {
        Transform dot = At("dot2d", 0, 0);
        At("Goal", 5, 5).gameObject.AddComponent<BoxCollider2D>().tag = "Goal";
        At("Wall", 8, 5).gameObject.AddComponent<BoxCollider2D>();
        GameObject ball = At("Ball", 0, 5).gameObject;
        ball.AddComponent<CircleCollider2D>();
        ball.AddComponent(casting ? typeof(CastingColliderController) : typeof(ColliderCastTest));
        Input.mousePosition = new Vector3(10, 5);
        Input.SetMouseButton(0, true);
        Frames();
        Assert.Equal((x, 5f), ((float)Math.Round(dot.position.x, 3), (float)Math.Round(dot.position.y, 3)));
        Assert.True(GameObject.Find("Goal").GetComponent<BoxCollider2D>().enabled);
    }

    [Theory, InlineData(4, 0, true), InlineData(1, 1.5f, false), InlineData(4, 4, false)]
    public void TestDrawsBothLinesAndMarksTheirCrossing(float x, float y, bool crosses)
    {
        Test test = Make("Test").AddComponent<Test>();
        (test.line1_1, test.line1_2, test.line2_1, test.line2_2) = (At("a", 0, 0), At("b", 4, 2), At("c", 0, 2), At("d", x, y));
        Frames();
        string s = log.ToString();
        Assert.Contains("[Debug] DrawLine (0.00, 0.00, 0.00) (4.00, 2.00, 0.00) RGBA(1.000, 0.922, 0.016, 1.000)", s);
        Assert.Contains($"[Debug] DrawLine (0.00, 2.00, 0.00) ({x:F2}, {y:F2}, 0.00) RGBA(0.000, 1.000, 0.000, 1.000)", s);
        Assert.Equal(crosses ? 1 : 0, Count(s, "DrawRay (2.00, 1.00, 0.00) (100.00, 0.00, 0.00) RGBA(1.000, 0.000, 0.000, 1.000)"));
        Assert.Equal(crosses ? 2 : 0, Count(s, "DrawRay (2.00, 1.00, 0.00) (0.00, 100.00, 0.00) RGBA(1.000, 0.000, 0.000, 1.000)"));
    }
}
