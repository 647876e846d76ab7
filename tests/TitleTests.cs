// Launch, title links, credits and the quit panel, through the example's scene and buttons.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void LaunchShowsTheTitleWithNewSaveData()
    {
        // A fresh save shows best stage 0, 100 gold and a frame-time label.
        string first = Run("wait 3", "show");
        Assert.Contains("panels: title", first);
        Assert.Contains("HighScoreText: BEST STAGE 0", first);
        Assert.Contains("Title_CoinText: 100", first);
        Assert.Matches(new Regex(@"labels: \d+\.\d ms \(\d+ fps\)"), first);
        float x = StageManager.Instance.ducks[0].transform.position.x;
        Run("wait 1");
        // The ducks move to the right on the title screen.
        Assert.True(StageManager.Instance.ducks[0].transform.position.x > x, "the ducks walk in");
        // A 1440 by 2560 device launches at half that size, 720 by 1280; the finally block puts
        // back the 1080 by 1920 default so later tests get it even if the relaunch throws.
        Screen.deviceWidth = 1440;
        Screen.deviceHeight = 2560;
        try { Relaunch(); }
        finally { Screen.deviceWidth = 1080; Screen.deviceHeight = 1920; }
        Assert.Equal((720, 1280), (Screen.width, Screen.height));
    }

    [Theory]
    [InlineData("facebook", "https://www.facebook.com/ExampleStudioPage")]
    [InlineData("youtube", "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID")]
    [InlineData("moregames", "https://play.google.com/store/apps/dev?id=EXAMPLE_DEVELOPER_ID")]
    [InlineData("rate", "https://play.google.com/store/apps/details?id=com.example.puzzlebump")]
    public void TitleLinksOpenTheirUrlAfterTheButtonSound(string button, string url)
    {
        Run("wait 3");
        // Each link plays the click sound and then opens its address; carriage returns are
        // stripped so the check ignores line-ending style.
        Assert.Equal($"sound ButtonClick\nopen {url}\n", Run("press " + button).Replace("\r", ""));
    }

    [Fact]
    public void CreditsTypeTheWholeStringAndClose()
    {
        // Two seconds is long enough for the credit text to finish typing.
        Run("wait 3", "press credit", "wait 2");
        Assert.True(Active("CreditPanel"));
        Assert.Equal("MADE BY BELDAVO\n\nALL RIGHTS RESERVED\n\nSOUND\nECONOVATION\nFREESFX\n\n\nTHANK YOU!", Text("Credit_Text"));
        Run("press creditclose");
        Assert.False(Active("CreditPanel"));
    }

    [Fact]
    public void EscapeTogglesTheQuitPanelAndStopsTime()
    {
        // Escape opens the quit panel and stops time, which also freezes the walking ducks.
        Run("wait 3", "key Escape");
        Assert.True(Active("QuitPanel"));
        Assert.Equal(0f, Time.timeScale);
        Vector3 duck = StageManager.Instance.ducks[0].transform.position;
        Run("wait 1");
        Assert.Equal(duck, StageManager.Instance.ducks[0].transform.position);
        Run("key Escape");
        Assert.False(Active("QuitPanel"));
        Assert.Equal(1f, Time.timeScale);
        // The no button closes the panel and restores time, just as a second Escape does.
        Run("key Escape", "press quitno");
        Assert.False(Active("QuitPanel"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void QuitYesSavesGoldUpgradesAndBestStageForTheNextLaunch()
    {
        Run("wait 3");
        // These values are set directly, saved by the quit request and read back after the
        // relaunch.
        DataManager.GOLD = 555;
        DataManager.Upgrade_5_10 = 3;
        DataManager.HighScore = 7;
        Run("key Escape", "press quityes");
        Assert.True(Engine.QuitRequested);
        Relaunch();
        Assert.Equal(555, (int)DataManager.GOLD);
        Assert.Equal(3, (int)DataManager.Upgrade_5_10);
        Assert.Contains("HighScoreText: BEST STAGE 7", Run("wait 3", "show"));
    }
}
