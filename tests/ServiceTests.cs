// Ads, cross-promotion, sign-in and leaderboard, Facebook, app pause and the despawn effect.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void RewardedVideoAfterAFailPaysGoldUpToTheMaximum()
    {
        StartStage();
        FinishStage(win: false);
        int gold = DataManager.GOLD;
        Run("press reward", "wait 1");
        // Closing the video before it completes must pay nothing, and no OnRewardClip callback may
        // arrive later.
        IronSource.Agent.CloseRewardedVideo();
        Assert.Equal(gold, (int)DataManager.GOLD);
        Assert.DoesNotContain("OnRewardClip", Run("wait 2"));
        Assert.False(Active("LoadingPanel"));
        // While a rewarded video runs, the loading panel shows and background music is muted; both
        // must be undone once the reward lands.
        Run("press reward");
        Assert.True(Active("LoadingPanel"));
        Assert.True(SoundManager.Instance.BGMSource.mute);
        string printed = Run("wait 2.5");
        Assert.Contains("tracker seeAdsReward", printed);
        // The reward is random within 100 to 299, and it must be written through to the saved GOLD
        // pref and the result panel text.
        Assert.InRange(DataManager.GOLD - gold, 100, 299);
        Assert.Equal((int)DataManager.GOLD, ObscuredPrefs.GetInt("GOLD"));
        Assert.Equal(DataManager.GOLD.ToString(), Text("Result_CoinText"));
        Assert.True(Active("RewardCoinsHead"));
        Assert.False(UIManager.Instance.RewardButtonbtn.enabled);
        Assert.False(SoundManager.Instance.BGMSource.mute);
        Assert.False(Active("LoadingPanel"));
        // 50 below the cap, a reward of at least 100 must be clamped so gold ends at exactly
        // GOLDMAX.
        DataManager.GOLD = Enums.GOLDMAX - 50;
        Run("press reward", "wait 2.5");
        Assert.Equal(Enums.GOLDMAX, (int)DataManager.GOLD);
    }

    [Fact]
    public void GameEndShowsTheLoadedInterstitialAndTheNextLoadsANewOne()
    {
        StartStage();
        PopAll();
        // Clearing the board is enough for an interstitial to be loaded before the stage ends.
        Assert.True(IronSource.Agent.isInterstitialReady());
        string printed = Output;
        FinishStage(win: true);
        // The ad must be shown before its tracker event is printed, with only a line break between
        // them.
        Assert.Contains("ads: interstitial shown\ntracker seeAdsInterstitial", Output.Substring(printed.Length));
        Assert.False(IronSource.Agent.isInterstitialReady());
        Run("press next", "wait 4");
        printed = Output;
        FinishStage(win: true);
        // The second stage end shows no interstitial, yet one is ready afterwards, so a new one
        // was loaded after the first was shown.
        Assert.DoesNotContain("ads: interstitial shown", Output.Substring(printed.Length));
        Assert.True(IronSource.Agent.isInterstitialReady());
    }

    [Fact]
    public void BannerShowsDuringPlayAndGoesOnTheTitle()
    {
        Assert.Contains("banner: hidden", Run("wait 3", "show"));
        Assert.Contains("banner: shown", Run("press start", "wait 4", "show"));
        // Pausing and going home must hide the banner again once the title is back.
        Assert.Contains("banner: hidden", Run("press pause", "press home", "wait 3", "show"));
    }

    [Fact]
    public void CrossPromotionSlidesToTheStartUnlessNoAds()
    {
        Run("wait 1");
        var list = Engine.Objects.Single(g => g.name == "CrossPromotionList").GetComponent<ScrollRect>();
        // Without NoADS the list's normalized position is (0, 1); with NoADS saved before a
        // relaunch it is (1, 0).
        Assert.Equal(new Vector2(0, 1), list.normalizedPosition);
        ObscuredPrefs.SetBool("NoADS", true);
        // Relaunch first asserts that no engine exception was caught, then starts the game again
        // on the same save file, so the NoADS pref is read at launch.
        Relaunch();
        list = Engine.Objects.Single(g => g.name == "CrossPromotionList").GetComponent<ScrollRect>();
        Assert.Equal(new Vector2(1, 0), list.normalizedPosition);
    }

    [Fact]
    public void ThePlayerSignsInAndANewBestStageIsOnTheLeaderboard()
    {
        Run("wait 1");
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("leaderboard: no scores", Run("press leaderboard"));
        StartStage();
        FinishStage(win: true);
        // Winning stage 1 makes 1 the best stage, posted under the literal leaderboard id shown.
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: 1", Run("press leaderboard"));
    }

    [Fact]
    public void LaunchInitialisesFacebookAndActivatesTheApp()
    {
        Assert.True(FB.IsInitialized);
        Assert.Contains("facebook activate app", Output);
        // The init-failure message is matched exactly as the game prints it.
        Assert.DoesNotContain("Failed t oInitialize", Output);
    }

    [Fact]
    public void AppPauseReachesTheAdsSdk()
    {
        // The host's pause command must reach the ads SDK with the pause flag unchanged.
        Assert.Contains("ads: application pause true", Run("pause true"));
        Assert.Contains("ads: application pause false", Run("pause false"));
    }

    [Fact]
    public void DespawnEffectSpawnsAtThePointAndReturnsAfterItsDelay()
    {
        ParticleManager.Instance.OnDespawnMob(new Vector3(3, 12, 0));
        // Single also proves only one clone exists after the first spawn.
        GameObject effect = Engine.Objects.Single(g => g.name == "DespawnEffect(Clone)");
        Assert.True(effect.activeSelf);
        Assert.Equal(new Vector3(3, 12, 0), effect.transform.position);
        Run("wait 1.1");
        // After its delay, about a second here, the effect is deactivated rather than destroyed.
        Assert.False(effect.activeSelf);
        // The same object is reactivated instead of a second clone being made, so despawn effects
        // are pooled.
        ParticleManager.Instance.OnDespawnMob(Vector3.zero);
        Assert.True(effect.activeSelf);
    }
}
