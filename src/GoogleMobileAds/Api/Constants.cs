/*
 * Declares a three-valued Gender enum and a single-member NativeAdType enum.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    };

    public enum NativeAdType
    {
        CustomTemplate
    }
}
