using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
        /// <summary>
        /// Extras starts empty, never null, so subclasses can add keys at once.
        /// </summary>
        public MediationExtras()
        {
            this.Extras = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets an extras dictionary that will be added to the ad request. This is a way to pass
        /// arbitary key value pairs to adapters. However, it's recommended to use first class
        /// classes instead if available, for example setting MaxAdContentRating via
        /// <see cref="RequestConfiguration"/> is preferred over using extras to set max ad content
        /// rating.
        /// </summary>
        public Dictionary<string, string> Extras { get; protected set; }
        /// <summary>
        /// Each subclass names the native builder class used on Android and on iOS.
        /// </summary>
        public abstract string AndroidMediationExtraBuilderClassName { get; }
        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}
