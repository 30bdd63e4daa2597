// Stand-in for the ad service: no ad network; it keeps whether a banner shows and logs each ad.
using UnityEngine;

public static class AdScript
{
    public static bool bannerShown;

    public static void ShowBanner()
    {
        bannerShown = true;
        Debug.Log("Ad: banner shown");
    }

    public static void DestroyBanner()
    {
        bannerShown = false;
    }
}

public static class UnityAds
{
    public static void ShowDefaultAd() { Debug.Log("Ad: default ad shown"); }
}
