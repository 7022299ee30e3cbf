// Plain stand-in for the AdMob (Google Mobile Ads) wrapper, written for this project: no network, no ad ever loads.
using UnityEngine;

public class GoogleAds : MonoBehaviour
{
    public static GoogleAds Instance;

    public bool isFullLoadFailed;
    public bool isVieoLoadFailed;

    void Awake()
    {
        Instance = this;
    }

    public void Load(bool useVideo)
    {
        Debug.Log("GoogleAds: Load (video: " + useVideo + ") - no ads available");
        isFullLoadFailed = true;
        isVieoLoadFailed = true;
    }

    public bool IsBannerLoaded()
    {
        return false;
    }

    public bool IsFullReady()
    {
        return false;
    }

    public bool IsVideoReady()
    {
        return false;
    }

    public void ShowBanner()
    {
        Debug.Log("GoogleAds: ShowBanner");
    }

    public void HideBanner()
    {
        Debug.Log("GoogleAds: HideBanner");
    }

    public void ShowFull()
    {
        Debug.Log("GoogleAds: ShowFull");
    }

    public void ShowVideo()
    {
        Debug.Log("GoogleAds: ShowVideo");
    }

    public void RequestRewardBasedVideo()
    {
        Debug.Log("GoogleAds: RequestRewardBasedVideo");
    }
}
