// Stands in for the Google Mobile Ads (AdMob) Unity plugin's ad classes. Nothing is requested from
// a server: LoadAd loads at once and raises OnAdLoaded; a banner shows once loaded and then follows
// Show/Hide; an interstitial's or rewarded video's Show uses up the loaded ad, and the rewarded
// video pays its Reward through OnAdRewarded. What was created and shown is readable for tests
// (BannerView.Latest, InterstitialAd.Latest/ShownCount, RewardBasedVideoAd.ShownCount).
using System;
using UnityEngine;

namespace GoogleMobileAds.Common { }   // Reward.cs, built in here, imports it.

namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd { }

    public enum AdPosition { Top }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        readonly string name;
        AdSize(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public class AdRequest
    {
        AdRequest() { }
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        /// <summary>The banner created most recently (null after a reset).</summary>
        public static BannerView Latest { get; private set; }
        public string AdUnitId { get; }
        public AdSize Size { get; }
        public AdPosition Position { get; }
        /// <summary>Whether the banner is on screen: once loaded, until Hide (and again after Show).</summary>
        public bool IsShown { get; private set; }

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            Size = adSize;
            Position = position;
            Latest = this;
        }

        public void LoadAd(AdRequest request)
        {
            IsShown = true;
            Debug.Log("[AdMob] Banner " + AdUnitId + " loaded (" + Size + ", " + Position + ")");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
        public void Show() { IsShown = true; Debug.Log("[AdMob] Banner " + AdUnitId + " shown"); }
        public void Hide() { IsShown = false; Debug.Log("[AdMob] Banner " + AdUnitId + " hidden"); }

        static BannerView() { EngineLoop.Resetting += () => Latest = null; }
    }

    public class InterstitialAd
    {
        /// <summary>The interstitial created most recently (null after a reset).</summary>
        public static InterstitialAd Latest { get; private set; }
        /// <summary>How many interstitials have been shown since the last reset.</summary>
        public static int ShownCount { get; private set; }
        public string AdUnitId { get; }
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;

        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
            Latest = this;
        }

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!loaded) { Debug.Log("[AdMob] Interstitial " + AdUnitId + " not loaded"); return; }
            loaded = false;
            ShownCount++;
            Debug.Log("[AdMob] Interstitial " + AdUnitId + " shown");
        }

        static InterstitialAd() { EngineLoop.Resetting += () => { Latest = null; ShownCount = 0; }; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        /// <summary>How many rewarded videos have been shown (and paid) since the last reset.</summary>
        public static int ShownCount { get; private set; }
        public string AdUnitId { get; private set; }
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() { }

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdUnitId = adUnitId;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!loaded) { Debug.Log("[AdMob] Rewarded video not loaded"); return; }
            loaded = false;
            ShownCount++;
            Debug.Log("[AdMob] Rewarded video " + AdUnitId + " shown and watched to the end");
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
        }

        static RewardBasedVideoAd() { EngineLoop.Resetting += () => { instance = null; ShownCount = 0; }; }
    }
}
