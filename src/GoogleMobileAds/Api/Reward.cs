using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A reward given to the user when they fully watch a video ad.
    /// </summary>
    public class Reward : EventArgs
    {
        /// <summary>
        /// Gets or sets the reward type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the reward amount.
        /// </summary>
        public double Amount { get; set; }
    }
}
