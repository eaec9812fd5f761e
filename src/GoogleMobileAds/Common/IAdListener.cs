using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Events an ad client raises back to Unity code over an ad's lifetime.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        /// Called when an ad is loaded.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        /// Called when an ad is failed to load.
        /// </summary>
        /// <param name="message">The message to show.</param>
        void FireAdFailedToLoad(string message);

        /// <summary>
        /// Called when a click opens another app (such as the Google Play app) over the current app. 
        /// </summary>
        void FireAdOpened();

        /// <summary>
        /// Called when an ad when the user is about to return to the app after tapping on an ad.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// Called when the user returned from the app after an ad has directed the user to another app (such as Google Play).
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// Called when the user tapped on an ad that will direct to another app (such as Google Play).
        /// </summary>
        void FireAdLeftApplication();
    }
}
