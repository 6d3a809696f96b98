/*
 * Starts the ad SDK through a platform client. The client is found by reflection from a type name
 * in the game assembly and is created once, when the class is first used.
 */
using System;
using System.Reflection;
using GoogleMobileAds.Common;

using UnityEngine.Events;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        private static readonly IMobileAdsClient client = GetMobileAdsClient();

        public static void Initialize(string appId)
        {
            client.Initialize(appId);
        }

        private static IMobileAdsClient GetMobileAdsClient()
        {
            // If the type cannot be found, Type.GetType returns null, and the method lookup then
            // throws while the class is being initialized.
            Type clientFactory = Type.GetType(
                    "GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");
            MethodInfo method = clientFactory.GetMethod("MobileAdsInstance",
                    BindingFlags.NonPublic | BindingFlags.Static);
            return (IMobileAdsClient) method.Invoke(null, null);
        }
    }
}
