// Stand-in for the Google Mobile Ads plugin's service side (no ad network here): the request types
// the plugin's interfaces name, and an interstitial client that "loads" whenever a unit id is set.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize { }
    public class AdRequest { }
}

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    internal class InterstitialClient : IGoogleMobileAdsInterstitialClient
    {
        string adUnitId;
        bool loaded;

        public void CreateInterstitialAd(string adUnitId) => this.adUnitId = adUnitId;
        public void LoadAd(AdRequest request) => loaded = !string.IsNullOrEmpty(adUnitId);
        public bool IsLoaded() => loaded;

        public void ShowInterstitial()
        {
            Debug.Log("AdMob interstitial " + adUnitId);
            loaded = false;
        }

        public void DestroyInterstitial() => loaded = false;
    }
}
