// Stand-ins for Unity's UI, Analytics and Ads (Unity is not on this machine): UI holds values,
// Analytics and Ads only log what they would send or show.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public void SetNativeSize() { }
    }

    public class RawImage : MonoBehaviour { }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Debug.Log("Analytics.CustomEvent " + customEventName);
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>Unity Ads: ready once initialized with a game id; Show logs the ad.</summary>
    public static class Advertisement
    {
        static string game;

        public static void Initialize(string gameId) => game = gameId;
        public static bool IsReady() => !string.IsNullOrEmpty(game);
        public static void Show() => Debug.Log("Unity Ads interstitial " + game);
    }
}
