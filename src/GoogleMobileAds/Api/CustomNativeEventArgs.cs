using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A <see cref="EventArgs"/> for the custom native ad load <see cref="INativeCustomTemplateClient.CustomNativeTemplateAdLoaded"/>
    /// event.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the ad object.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
