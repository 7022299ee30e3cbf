// Plain stand-in for the Google Mobile Ads SDK types, written for this project: banner position and size values only.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }
}

// Declared outside GoogleMobileAds.Api because the scripts name it without that namespace.
public class BannerSize
{
    public static readonly BannerSize SmartBanner = new BannerSize();
}
