/*
 * Keeps one ad manager alive across scenes: it loads a top smart banner and an interstitial at
 * start, and loads rewarded videos when asked. Awake also initializes the Facebook SDK, or
 * activates the app if the SDK is already initialized. Each shown interstitial or video is
 * followed at once by a new load request. ShowAd stores the caller's IntEvent, and the reward
 * handler later invokes it with the coin amount.
 */
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;

public class ShowAdmob : MonoBehaviour
{
    public static ShowAdmob Instance
    {
        get
        {
            // Falls back to a scene search when no instance is registered yet; the bool test uses
            // Unity's null check, so a destroyed instance also counts as missing.
            if (!mInstance)
                mInstance = FindObjectOfType(typeof(ShowAdmob)) as ShowAdmob;
            return mInstance;
        }
    }

    private static ShowAdmob mInstance = null;

    private BannerView bannerView;

    private InterstitialAd interstitial;

    private RewardBasedVideoAd rewardBasedVideo;

    private float timecallshowinter;
    /// <summary>
    /// Stops the reward handler being added again each time RequestRewardVideoAds fetches
    /// RewardBasedVideoAd.Instance.
    /// </summary>
    private bool rewardBasedEventHandlersSet = false;
    private GlobalFunction.IntEvent onSuccessEvent;
    private void Awake()
    {
        // Only the first instance survives; any later copy destroys its whole GameObject.
        if (mInstance)
            Destroy(gameObject);
        else
        {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
            // Starts the interstitial cooldown when this object wakes. If Time.time is still 0
            // here, the check in ShowInterstitial is skipped.
            timecallshowinter = Time.time;

            if (!Facebook.Unity.FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                Facebook.Unity.FB.Init(this.OnInitComplete, this.OnHideUnity, null);
            }
            else
            {
                // Already initialized, signal the app that we're good to go.
                Facebook.Unity.FB.ActivateApp();
            }
        }
    }

    private void OnInitComplete()
    {
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("OnHideUnity");
    }

    public void SetAdmobGoogle()
    {
        RequestBanner();

        RequestInterstitial();
    }

    // Use this for initialization
    void Start()
    {
        SetAdmobGoogle();
    }
    


    void Update()
    {
    }
    private void RequestBanner()
    {
        bannerView = new BannerView(GlobalVariable.banneradmob, AdSize.SmartBanner, AdPosition.Top);
        bannerView.OnAdLoaded += this.HandleAdLoaded;
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }


    //Interter
    public void RequestInterstitial()
    {
        if (GlobalVariable.mediationadmob)
        {
            interstitial = new InterstitialAd(GlobalVariable.mediationinteradmob);
        }
        else
        {
            interstitial = new InterstitialAd(GlobalVariable.interadmob);
        }
        interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        interstitial.LoadAd(createAdRequest());
    }

    public void RequestRewardVideoAds()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        if (!rewardBasedEventHandlersSet)
        {
            rewardBasedEventHandlersSet = true;
            rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        }
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, GlobalVariable.mediationrewardedvideoadmob);
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward e)
    {
        // The counter and the stored string change on every reward. Counts 1 to 4 pay 100 coins,
        // and from the fifth reward on the payout is 50.
        GlobalVariable.numbercalladsunity++;

        string dateShowString = DateTime.Now.Year + "" + DateTime.Now.Month + "" + DateTime.Now.Day + ":"
                                + GlobalVariable.numbercalladsunity;
        PlayerPrefs.SetString("adsunity", dateShowString);

        int rewardCoins = 100;
        if (GlobalVariable.numbercalladsunity >= 5)
        {
            rewardCoins = 50;
        }
        
        onSuccessEvent.Invoke(rewardCoins);
    }

    public void ShowAd( GlobalFunction.IntEvent onSuccessEvent )
    {
        this.onSuccessEvent = onSuccessEvent;

        // Only a video that is already loaded is shown, and a new load is requested either way. A
        // call that finds nothing loaded shows nothing, and the stored callback waits for a later
        // reward.
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            RequestRewardVideoAds();
        }
        else
        {
            RequestRewardVideoAds();
        }
    }
    private AdRequest createAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    public void hideBanner()
    {
        if (bannerView != null)
            bannerView.Hide();
    }

    public void showBanner()
    {

        if (bannerView != null)
            bannerView.Show();
    }

    public void ShowInterstitial()
    {
        // With timerad 30 and the last attempt at 10 s, a call at 25 s returns early and a call at
        // 45 s goes on.
        if (timecallshowinter > 0)
        {
            float elapsed = Time.time - timecallshowinter;
            if (elapsed < GlobalVariable.timerad)
            {
                return;
            }
        }
        // The timestamp moves on even when no ad is loaded, so a failed attempt also restarts the
        // cooldown.
        timecallshowinter = Time.time;

        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
        else
        {
            print("Interstitial is not ready yet.");
            RequestInterstitial();
        }

    }

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received.");
    }
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }
}
