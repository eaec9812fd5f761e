using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

/// <summary>
/// Shows interstitials from AdMob or Unity Ads; the static instance lets any screen ask for one.
/// </summary>
public class AdController : MonoBehaviour {

    public enum ADProvider { AdMob, UnityAD }

    static AdController inst;
    [Header("ADMOB INTERSTITIAL ID")]
    public string adMobInterstitialId;
    [Header("UNITY ADS GAME ID")]
    public string unityAdsGameId;
    IGoogleMobileAdsInterstitialClient interstitial;

    private void Awake()
    {
        inst = this;
        interstitial = new InterstitialClient();
        interstitial.CreateInterstitialAd(adMobInterstitialId);
        interstitial.LoadAd(new AdRequest());
        Advertisement.Initialize(unityAdsGameId);
    }

    /// <summary>
    /// Shows that provider's ad when one is ready; AdMob's next ad is loaded after each show.
    /// </summary>
    public static void ShowInterstitial(ADProvider provider)
    {
        if (provider == ADProvider.AdMob && inst.interstitial.IsLoaded())
        {
            inst.interstitial.ShowInterstitial();
            inst.interstitial.LoadAd(new AdRequest());
        }
        if (provider == ADProvider.UnityAD && Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    /// <summary>
    /// AdMob's ad when loaded, else Unity Ads' when any provider will do.
    /// </summary>
    public static void ShowInterstitial(bool anyProvider)
    {
        if (inst.interstitial.IsLoaded())
        {
            ShowInterstitial(ADProvider.AdMob);
        }
        else if (anyProvider)
        {
            ShowInterstitial(ADProvider.UnityAD);
        }
    }
}
