// Stand-in for the Percent cross-promotion and analytics SDK: the scene's promotion view, game id, device UUID, event tracker.
using System;
using UnityEngine;

namespace Percent
{
    /// <summary>The scene's cross-promotion view; it registers itself when it wakes.</summary>
    public class CrossPromotion : MonoBehaviour
    {
        public enum Status { SHOW, HIDE }

        static CrossPromotion current;
        public event Action<Status> onStateChange;

        static CrossPromotion Live => current != null && !current.gameObject.destroyed ? current : null;

        void Awake() => current = this;

        public static void showAds() => Live?.onStateChange?.Invoke(Status.SHOW);
        public static bool isInterstitialShowable() => Live != null;
        public static void reportShowInterstitial() => Debug.Log("cross promotion: interstitial shown");

        static void ResetState() => current = null;
    }

    public static class Config
    {
        public const int GAME_ID = 1001;
    }

    /// <summary>The device's UUID, generated once and kept for the process.</summary>
    public static class UUIDLoader
    {
        static readonly string uuid = Guid.NewGuid().ToString();
        public static bool hasUUID() => uuid != null;
        public static string tryGetUUID() => uuid;
    }
}

namespace Percent.Event
{
    public class PercentTracker : MonoBehaviour
    {
        public void triggerSeeAdsReward() => Debug.Log("tracker seeAdsReward");
        public void triggerSeeAdsInterstitial() => Debug.Log("tracker seeAdsInterstitial");
        public void triggerInAppPurchase(string productName) => Debug.Log("tracker inAppPurchase " + productName);
    }
}
