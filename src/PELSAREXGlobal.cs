/*
 * Runs one persistent scene object that downloads a JSON ad config from url_ads, copies its ad
 * settings into GlobalVariable, and rotates a self-promotion icon (iconlogoqagame) through a list
 * of MyAd entries; it also checks Firebase dependencies and turns on Analytics. initializedads
 * parses the config and calls callsetupmyad, whose GetTextureLogoMyAd download is the only place
 * that sets isreadymyad, so callshowmyad and callhidemyad do nothing before it succeeds. While the
 * icon is shown, Update hides it after 10 seconds and callrefreshmyad picks another ad, reusing a
 * cached sprite through RefreshMyAd or downloading one through RefreshTextureLogoMyAd. These paths
 * share the flags isshowingmyad and iscallhidemyad and the timestamp timeshowingmyad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Firebase;
using Firebase.Analytics;

public class PELSAREXGlobal : MonoBehaviour
{
    /// <summary>
    /// Cached singleton; the Instance getter falls back to FindObjectOfType while it is null, for
    /// example before Start has run.
    /// </summary>
    private static PELSAREXGlobal mInstance = null;

    /// <summary>
    /// Stays UnavailableOther until Start calls CheckDependencies.
    /// </summary>
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    public static PELSAREXGlobal Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<PELSAREXGlobal>();
            }
            return mInstance;
        }
    }

    //MyAd
    List<MyAd> limyad = new List<MyAd>();
    public GameObject iconlogoqagame;
    /// <summary>
    /// Index into limyad of the ad currently on the icon; reset to 0 each time a config with at
    /// least one ad is parsed.
    /// </summary>
    private int numbercountmyad;
    /// <summary>
    /// Time.unscaledTime of the last show or refresh, -1 before any; Update measures the 10-second
    /// display window from it.
    /// </summary>
    private float timeshowingmyad;
    /// <summary>
    /// Becomes true only after the first logo download succeeds, and is cleared again whenever a
    /// new config is parsed.
    /// </summary>
    private bool isreadymyad;
    private bool isshowingmyad;
    /// <summary>
    /// Set by callhidemyad and cleared by callshowmyad, so a refresh that finishes later updates
    /// the icon's content without animating it back in.
    /// </summary>
    private bool iscallhidemyad;
    public string url_ads;
    int idad;
    /// <summary>
    /// Handle to the last RefreshTextureLogoMyAd run, kept so callhidemyad can stop a pending
    /// download.
    /// </summary>
    Coroutine refreshTextureLogoMyAd;

    void Start()
    {
        // A second copy destroys itself, so the first instance stays the one kept across scenes.
        if (mInstance && mInstance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            mInstance = this;
            numbercountmyad = 0;
            timeshowingmyad = -1f;
            isreadymyad = false;
            isshowingmyad = false;
            iscallhidemyad = false;
            // The ad download runs as a coroutine, so it proceeds alongside the Firebase check
            // below.
            StartCoroutine(initializedads(url_ads));
            dependencyStatus = FirebaseApp.CheckDependencies();
            if (dependencyStatus != DependencyStatus.Available)
            {
                // After the async fix, dependencies are checked again; InitializeFirebase runs
                // only if they are now Available, otherwise the status is logged as an error.
                FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
                {
                    dependencyStatus = FirebaseApp.CheckDependencies();
                    if (dependencyStatus == DependencyStatus.Available)
                    {
                        InitializeFirebase();
                    }
                    else
                    {
                        Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                    }
                });
            }
            else
            {
                InitializeFirebase();
            }
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void InitializeFirebase()
    {
        Debug.Log("Enabling data collection.");
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

        Debug.Log("Set user properties.");
        FirebaseAnalytics.SetUserProperty(
            "runphysicboxs",
            "Google");
        // Set the user ID.
        FirebaseAnalytics.SetUserId("physic_user_android");
    }

    /// <summary>
    /// On any download error nothing is changed, and GlobalVariable keeps its current values.
    /// </summary>
    IEnumerator initializedads(string url_ads)
    {
        WWW www = new WWW(url_ads);
        yield return www;
        if (www.error == null)
        {
            limyad.Clear();
            isreadymyad = false;
            var N = SimpleJSON.JSON.Parse(www.text); // This converts the data to a JSON object you can read
            // int.Parse throws if idad is missing or not numeric, which ends the coroutine before
            // any setting below is assigned.
            idad = int.Parse(N["idad"].Value);

            for (int i = 0; i < N["jdiad"].Count; i++)
            {
                limyad.Add(new MyAd(N["jdiad"][i]["linkimage"].Value, N["jdiad"][i]["linkdownload"].Value,
                    N["jdiad"][i]["namegame"].Value, N["jdiad"][i]["promotext"].Value));
            }
            GlobalVariable.banneradmob = N["admob"]["banner"].Value;
            GlobalVariable.interadmob = N["admob"]["interads"].Value;
            GlobalVariable.mediationinteradmob = N["admob"]["intermediation"].Value;
            GlobalVariable.mediationrewardedvideoadmob = N["admob"]["rewardedmediation"].Value;
            // The flag is true only for the exact string "true"; "True" or "1" give false.
            GlobalVariable.mediationadmob = N["admob"]["mediation"].Value.Equals("true");
            GlobalVariable.unityadsrewardvideo = N["unityads"]["rewardvideo"].Value;
            // The timer is parsed as a whole number and stored as a float, e.g. "30" becomes 30f.
            GlobalVariable.timerad = long.Parse(N["timer"].Value);
            if (limyad.Count > 0)
            {
                numbercountmyad = 0;
                callsetupmyad();
            }
        }
    }

    /// <summary>
    /// Opens the current ad's link, hides the icon, restarts the timer and moves to a different ad;
    /// the event name includes the clicked game's name.
    /// </summary>
    public void calldownlinkgamemyad()
    {
        string clickedgame = limyad[numbercountmyad].namegame;
        Application.OpenURL(limyad[numbercountmyad].linkdownload);
        isshowingmyad = false;
        iconlogoqagame.GetComponent<Animator>().Play("iconlogoqagameide");
        timeshowingmyad = Time.unscaledTime;
        callrefreshmyad();
        FirebaseAnalytics.LogEvent(
            name: "click down game " + clickedgame);
    }

    /// <summary>
    /// Ignored until a logo has loaded; stops a pending refresh download and preloads a different
    /// ad, leaving the icon hidden.
    /// </summary>
    public void callhidemyad()
    {
        if (isreadymyad)
        {
            isshowingmyad = false;
            iscallhidemyad = true;
            if (refreshTextureLogoMyAd != null) StopCoroutine(refreshTextureLogoMyAd);
            iconlogoqagame.GetComponent<Animator>().Play("iconlogoqagameide");
            callsetupmyad();
        }
    }

    public void callshowmyad()
    {
        if (isreadymyad)
        {
            isshowingmyad = true;
            iscallhidemyad = false;
            timeshowingmyad = Time.unscaledTime;
            iconlogoqagame.GetComponent<Animator>().Play("iconlogogamebottomcenter");
        }
    }

    public void callsetupmyad()
    {
        if (limyad.Count > 0)
        {
            // The reroll loop guarantees a different ad when there are two or more, e.g. with 3
            // ads and current index 1 it repeats until it draws 0 or 2; with one ad the same index
            // is reused.
            int randomIndex = Random.Range(0, limyad.Count);
            while (numbercountmyad == randomIndex && limyad.Count > 1)
            {
                randomIndex = Random.Range(0, limyad.Count);
            }
            numbercountmyad = randomIndex;
            // This coroutine is not stored, so callhidemyad cannot stop it.
            StartCoroutine(GetTextureLogoMyAd(limyad[numbercountmyad].linkimage, iconlogoqagame.GetComponent<UI2DSprite>()));
        }
    }

    public void callrefreshmyad()
    {
        if (limyad.Count > 0)
        {
            int randomIndex = Random.Range(0, limyad.Count);
            while (numbercountmyad == randomIndex && limyad.Count > 1)
            {
                randomIndex = Random.Range(0, limyad.Count);
            }
            numbercountmyad = randomIndex;
            // A null sprite means this ad's logo has not been downloaded yet.
            if (limyad[numbercountmyad].spmyad == null)
            {
                refreshTextureLogoMyAd = StartCoroutine(RefreshTextureLogoMyAd(limyad[numbercountmyad].linkimage, iconlogoqagame.GetComponent<UI2DSprite>()));
            }
            else
            {
                StartCoroutine(RefreshMyAd());
            }
        }
    }

    /// <summary>
    /// Waits 1.5 s of scaled game time, then applies the cached sprite and labels; the icon
    /// animates in only if no hide was requested meanwhile.
    /// </summary>
    IEnumerator RefreshMyAd()
    {
        yield return new WaitForSeconds(1.5f);
        isshowingmyad = true;
        timeshowingmyad = Time.unscaledTime;
        iconlogoqagame.GetComponent<UI2DSprite>().sprite2D = limyad[numbercountmyad].spmyad;
        iconlogoqagame.GetComponent<UIButton>().normalSprite2D = limyad[numbercountmyad].spmyad;
        // Child 0 of the icon holds the game name label and child 1 the promo text label.
        iconlogoqagame.transform.GetChild(0).GetComponent<UILabel>().text = limyad[numbercountmyad].namegame;
        iconlogoqagame.transform.GetChild(1).GetComponent<UILabel>().text = limyad[numbercountmyad].promotext;
        if (!iscallhidemyad)
        {
            iconlogoqagame.GetComponent<Animator>().Play("iconlogogamebottomcenter");
        }
        else
        {
            isshowingmyad = false;
        }
    }

    IEnumerator GetTextureLogoMyAd(string linkurl, UI2DSprite iconlogogamemyad)
    {
        WWW url = new WWW(linkurl);
        yield return url;
        // LoadImageIntoTexture resizes this 230x70 texture to the downloaded image.
        Texture2D logoTexture = new Texture2D(230, 70, TextureFormat.RGB24, false);
        url.LoadImageIntoTexture(logoTexture);
        if (logoTexture != null && url.error == null)
        {
            // The new sprite takes its region from the icon's current sprite rect.
            Sprite logoSprite = Sprite.Create(logoTexture, iconlogogamemyad.sprite2D.rect, new Vector2(0.5f, 0.5f));
            // Caching the sprite on the entry makes later refreshes of this ad take the
            // RefreshMyAd path without a download.
            limyad[numbercountmyad].spmyad = logoSprite;
            iconlogogamemyad.sprite2D = logoSprite;
            iconlogoqagame.GetComponent<UIButton>().normalSprite2D = logoSprite;
            iconlogoqagame.transform.GetChild(0).GetComponent<UILabel>().text = limyad[numbercountmyad].namegame;
            iconlogoqagame.transform.GetChild(1).GetComponent<UILabel>().text = limyad[numbercountmyad].promotext;
            isreadymyad = true;
        }
    }

    /// <summary>
    /// Unlike GetTextureLogoMyAd, this shows the icon right away on success; on failure
    /// isshowingmyad stays false, so Update stops cycling until callshowmyad or a click starts it
    /// again.
    /// </summary>
    IEnumerator RefreshTextureLogoMyAd(string linkurl, UI2DSprite iconlogogamemyad)
    {
        WWW url = new WWW(linkurl);
        yield return url;
        Texture2D logoTexture = new Texture2D(230, 70, TextureFormat.RGB24, false);
        url.LoadImageIntoTexture(logoTexture);
        if (logoTexture != null && url.error == null)
        {
            isshowingmyad = true;
            timeshowingmyad = Time.unscaledTime;
            Sprite logoSprite = Sprite.Create(logoTexture, iconlogogamemyad.sprite2D.rect, new Vector2(0.5f, 0.5f));
            limyad[numbercountmyad].spmyad = logoSprite;
            iconlogogamemyad.sprite2D = logoSprite;
            iconlogoqagame.GetComponent<UIButton>().normalSprite2D = logoSprite;
            iconlogoqagame.transform.GetChild(0).GetComponent<UILabel>().text = limyad[numbercountmyad].namegame;
            iconlogoqagame.transform.GetChild(1).GetComponent<UILabel>().text = limyad[numbercountmyad].promotext;
            if (!iscallhidemyad)
            {
                iconlogoqagame.GetComponent<Animator>().Play("iconlogogamebottomcenter");
            }
            else
            {
                isshowingmyad = false;
            }
        }
    }

    void Update()
    {
        if (isshowingmyad)
        {
            // Unscaled time keeps the 10-second cycle running when Time.timeScale is 0.
            if (Time.unscaledTime - timeshowingmyad > 10f)
            {
                isshowingmyad = false;
                iconlogoqagame.GetComponent<Animator>().Play("iconlogoqagameide");
                timeshowingmyad = Time.unscaledTime;
                callrefreshmyad();
            }
        }
    }
}
