// Stand-in for the ad service's plug-in (GoogleMobileAds.Api), which can't be had here: ads are not rebuilt.
// A request loads an ad at once, and a shown interstitial is used up; showing and hiding are reported.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { BottomLeft }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { }
        public void Show() => Host.Report("ad: banner shown");
        public void Hide() => Host.Report("ad: banner hidden");
    }

    public class InterstitialAd
    {
        bool loaded;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show()
        {
            loaded = false;
            Host.Report("ad: interstitial shown");
        }
    }
}
