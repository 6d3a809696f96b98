/*
 * Routes game UI actions to ad, in-app purchase and store-page services through static calls.
 * Banner, interstitial and rewarded-video requests are passed to singleton instances, and purchase
 * and video results come back through an IntEvent the caller supplies. GetBannerAdsPixelHeight
 * picks a banner height tier from the screen height in 160-dpi units and scales it back to pixels.
 * The screenshot path is kept in the static screenShotPath field, which is set only by the
 * screenshot helper.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public static class GlobalFunction
{
    public static string screenShootName = "screenshotphysicbox.png";
    public static string screenShotPath = null;
    /// <summary>
    /// Concrete subclass, so that an int-carrying UnityEvent can be created and handed to the
    /// purchase and video-ad handlers.
    /// </summary>
    public class IntEvent : UnityEvent<int>
    {
    }

    private static int[] shopCoinPrice = new int[5] { 1000, 3500, 8000, 13000, 40000 };

    public static void showAds(bool show)
    {
        if (show)
            ShowAdmob.Instance.showBanner();
        else
            ShowAdmob.Instance.hideBanner();
    }

    public static void showmyad()
    {
        PELSAREXGlobal.Instance.callshowmyad();
    }

    public static void hidemyad()
    {
        PELSAREXGlobal.Instance.callhidemyad();
    }

    public static float GetBannerAdsPixelHeight()
    {
        // Converts pixel height to 160-dpi units, e.g. 1920 px at 480 dpi gives 640. An unknown dpi,
        // reported as 0, counts as 160.
        float dpi = Screen.dpi != 0 ? Screen.dpi : 160;
        float realHeight = Screen.height / dpi * 160;
        float ratio;
        // The thresholds are in 160-dpi units. Up to 400 gives 32, up to 720 gives 50, and
        // anything taller gives 90. For example, 640 picks 50, and at 480 dpi this returns 50 * 3
        // = 150 pixels.
        if (realHeight <= 400)
        {
            ratio = 32;
        }
        else if (realHeight <= 720)
        {
            ratio = 50;
        }
        else
        {
            ratio = 90;
        }
        return ratio * (dpi / 160);
    }
    public static void showIntersitialAds()
    {
        ShowAdmob.Instance.ShowInterstitial();
    }

    #region INAPP
    public static void purchase(int buttonID, IntEvent onSuccessEvent)
    {
        PurchaseInappHandler.mInstance.Purchase(onSuccessEvent, buttonID);
    }
    #endregion

    #region VIDEO_ADS
    public static void videoButtonClicked(IntEvent onSuccessEvent)
    {
        AdManager.Instance.ShowAd(onSuccessEvent, string.Empty);
    }
    #endregion

    #region SOCIAL
    public static void rateButtonClicked()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.games.android.physic.brains.box");
    }
    public static void moreGameClicked()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.apps.android.digital.compass360");
    }

    public static void clickedShareOnGamePlay()
    {
    }

    public static void clickedShareOnGamePlay_Map3()
    {
    }

    /// <summary>
    /// Any earlier file at screenShotPath is deleted before the new capture is requested, so a file
    /// found there afterwards comes from this capture.
    /// </summary>
    public static void Map1EditorInitializeLevel()
    {
        // Get path to screenshot.
        screenShotPath = Application.persistentDataPath + "/" + screenShootName;

        // Delete screenshot in screenshot path if exist.
        if (File.Exists(screenShotPath))
            File.Delete(screenShotPath);
 
        // Capture screenshot with name.
        ScreenCapture.CaptureScreenshot(screenShootName);
    }

    public static void clickedShareOnMap1Editor(Texture2D screenShoot)
    {
    }
    #endregion
}
