using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // The interface for native ads.
    public interface IAdLoaderClient
    {
        // Raised when an ad request loaded an ad without rendering it.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Raised when an ad request failed.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Returns nothing; success or failure comes back through the events above.
        /// </summary>
        void LoadAd(AdRequest request);
    }

    /// <summary>
    /// Gives access to one loaded custom template ad's assets by key.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        String GetText(String key);

        void PerformClick(String assetName);

        void RecordImpression();
    }
}
