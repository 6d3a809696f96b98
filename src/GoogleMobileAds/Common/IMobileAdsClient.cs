/*
 * Declares a client contract with one method, Initialize, taking an appId string.
 */
namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }
}
