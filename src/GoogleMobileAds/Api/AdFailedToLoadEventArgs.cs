using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A <see cref="EventArgs"/> for an ad failed to load <see cref="IBannerClient.FailedToLoad"/> event.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error message that the ad failed to load.
        /// </summary>
        public string Message { get; set; }
    }
}
