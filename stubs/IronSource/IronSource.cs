// Stand-in for the IronSource ads SDK: rewarded video, interstitial and banner, reported through its events.
using System;
using System.Collections;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; private set; } = new IronSource();
    bool initialized, interstitialReady;
    GameObject player;

    /// <summary>Whether a banner is on screen (read by the host's screen print).</summary>
    public bool BannerShown { get; private set; }

    public void setUserId(string userId) { }
    public void shouldTrackNetworkState(bool track) { }
    public void validateIntegration() { }
    public void setAdaptersDebug(bool enabled) { }

    public void init(string appKey, params string[] adUnits)
    {
        initialized = true;
        IronSourceEvents.AvailabilityChanged(true);
    }

    public void loadInterstitial() => interstitialReady = initialized;
    public bool isInterstitialReady() => interstitialReady;

    public void showInterstitial()
    {
        if (!interstitialReady) return;
        interstitialReady = false;
        Debug.Log("ads: interstitial shown");
        IronSourceEvents.InterstitialShown();
    }

    public void showRewardedVideo()
    {
        if (!initialized) { IronSourceEvents.RewardedVideoFailed(); return; }
        Debug.Log("ads: rewarded video shown");
        IronSourceEvents.RewardedVideoOpened();
        player = new GameObject("[AdPlayer]", typeof(AdPlayer));
        player.GetComponent<AdPlayer>().StartCoroutine(Play(player));
    }

    /// <summary>The viewer closes the video before it ends (tests): closed, no reward.</summary>
    internal void CloseRewardedVideo()
    {
        player.SetActive(false);
        IronSourceEvents.RewardedVideoClosed();
    }

    // The video plays for two seconds of real time, then rewards and closes.
    static IEnumerator Play(GameObject player)
    {
        yield return new WaitForSecondsRealtime(2f);
        player.SetActive(false);
        IronSourceEvents.RewardedVideoWatched();
    }

    sealed class AdPlayer : MonoBehaviour { }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) => BannerShown = initialized;
    public void destroyBanner() => BannerShown = false;
    public void onApplicationPause(bool paused) => Debug.Log("ads: application pause " + (paused ? "true" : "false"));

    static void ResetState() => Agent = new IronSource();
}

public static class IronSourceEvents
{
    public static event Action onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent;
    public static event Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdEndedEvent, onRewardedVideoAdClosedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;

    internal static void AvailabilityChanged(bool available) => onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    internal static void RewardedVideoFailed() => onRewardedVideoAdShowFailedEvent?.Invoke(new IronSourceError());

    internal static void InterstitialShown()
    {
        onInterstitialAdOpenedEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }

    internal static void RewardedVideoOpened() => onRewardedVideoAdOpenedEvent?.Invoke();
    internal static void RewardedVideoClosed() => onRewardedVideoAdClosedEvent?.Invoke();

    // Watched to the end: ended, rewarded, closed.
    internal static void RewardedVideoWatched()
    {
        onRewardedVideoAdEndedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    static void ResetState()
    {
        onInterstitialAdOpenedEvent = onInterstitialAdClosedEvent = null;
        onRewardedVideoAdOpenedEvent = onRewardedVideoAdEndedEvent = onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo", INTERSTITIAL = "interstitial", BANNER = "banner";
}

public enum IronSourceBannerSize { BANNER }
public enum IronSourceBannerPosition { TOP }
public sealed class IronSourcePlacement { }
public sealed class IronSourceError { }
