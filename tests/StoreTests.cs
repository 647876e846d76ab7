// The store, gold upgrades, in-app purchases and restore.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Receipts;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// The five tier levels in store order, from Upgrade_1_5 to Upgrade_20_25, as plain ints.
    /// </summary>
    static int[] Levels() => new[] { DataManager.Upgrade_1_5, DataManager.Upgrade_5_10, DataManager.Upgrade_10_15, DataManager.Upgrade_15_20, DataManager.Upgrade_20_25 }.Select(l => (int)l).ToArray();

    [Fact]
    public void StoreShowsEachTierAndTheUnboughtItems()
    {
        // On a fresh save every tier is at level 0, shown as LEVEL 1 with a cost of 100 and +0%
        // damage; only the even BonusPercentageTexts are checked.
        string screen = Run("wait 3", "press store", "wait 2", "show");
        Assert.Contains("panels: title, StorePanel", screen);
        for (int i = 0; i < 5; i++)
        {
            Assert.Contains($"costTexts[{i}]: 100\n", screen);
            Assert.Contains($"levelTexts[{i}]: LEVEL 1\n", screen);
            Assert.Contains($"BonusPercentageTexts[{2 * i}]: DAMAGE\\n+0%\n", screen);
        }
        // Both purchase items show the GET text while they are unbought.
        Assert.Contains("Store_NoADSText:           GET ->", screen);
        Assert.Contains("Store_DoublePurchaseText:           GET ->", screen);
        Run("press storeclose", "wait 1");
        Assert.False(Active("StorePanel"));
        // With these arguments, level 0 costs 100, level 1 costs 500, level 5 costs 2500, level 6
        // costs 3500 and level 10 costs 7500.
        Assert.Equal(new[] { 100, 500, 2500, 3500, 7500 }, new[] { 0, 1, 5, 6, 10 }.Select(l => GameManager.returnCost(l, 500, 5, 500, 100)));
    }

    [Fact]
    public void GoldBuysATierLevelThatRaisesItsMonstersHpAndTooLittleIsDenied()
    {
        // The 100 starting gold buys exactly one level of tier 0 and leaves 0 gold.
        Run("wait 3", "press store", "wait 2", "press upgrade 0");
        Assert.Equal(0, ObscuredPrefs.GetInt("GOLD"));
        Assert.Equal(1, ObscuredPrefs.GetInt("Upgrade_1_5"));
        // Stored level 1 is shown as LEVEL 2, with a next cost of 500 and +10% damage.
        Assert.Equal(("LEVEL 2", "500", "DAMAGE\n+10%", "0"), (Text("levelTexts[0]"), Text("costTexts[0]"), Text("BonusPercentageTexts[0]"), Text("Store_CoinText")));
        // With 0 gold the next tier's upgrade is denied with a sound, and no level changes.
        Assert.Contains("sound OnDeniedClip", Run("press upgrade 1"));
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, Levels());
        Assert.Equal("LEVEL 1", Text("levelTexts[1]"));
        Run("press storeclose", "wait 1", "press start", "wait 4");
        Block b = Stage.currentSpawnedBlock.First(k => !k.lastCheck());
        Tap(b);
        int level = Stage.currentSelecetedBlocks.Count - 1;
        // A group of two to five blocks gives index 1 to 4, where the tier 0 bonus applies.
        Assert.InRange(level, 1, 4);
        // The bonus multiplies the base points by 1.1 and rounds, so a base of 30 gives 33.
        int hp = Mathf.RoundToInt(Stage.ScoringPoints[level] * 1.1f);
        Assert.Contains($"OverlayDmgText: {hp}\nOverlayBonusText: +10%", Run("show"));
        Tap(b);
        // The popped group's monster gets that boosted HP.
        Assert.Equal(hp, Stage.currentSpawnedMyMonster[0].myHP);
    }

    [Fact]
    public void UnpaidPurchaseShowsLoadingBlocksEscapeAndGrantsNothing()
    {
        // An unpaid purchase shows the loading panel, and while it is open Escape does not open
        // the quit panel.
        Run("wait 3", "press buy 3");
        Assert.True(Active("LoadingPanel"));
        Run("key Escape");
        Assert.False(Active("QuitPanel"));
        Run("wait 0.5");
        // Half a second in, the loading text is still animating; one second later the panel has
        // closed and no tier has changed.
        Assert.StartsWith("LOA", Text("LoadingText"));
        Run("wait 1");
        Assert.False(Active("LoadingPanel"));
        Assert.Equal(new int[5], Levels());
        // Once loading is over, Escape opens the quit panel again.
        Run("key Escape");
        Assert.True(Active("QuitPanel"));
    }

    [Theory]
    [InlineData(0, new[] { 0, 0, 0, 0, 0 }, true, false)]
    [InlineData(1, new[] { 10, 0, 0, 0, 0 }, false, false)]
    [InlineData(5, new[] { 0, 0, 0, 0, 10 }, false, false)]
    [InlineData(6, new[] { 10, 10, 10, 10, 10 }, false, false)]
    [InlineData(7, new[] { 0, 0, 0, 0, 0 }, false, true)]
    public void PaidPurchaseIsValidatedByTheReceiptServerAndGranted(int item, int[] levels, bool noAds, bool doubleCoin)
    {
        // Purchases go through, and receipts go to a local server, reached by mapping the
        // validation host to its port through WWW_HOSTS.
        UnityPurchasing.Paid = true;
        using var server = ReceiptServer.Start();
        System.Environment.SetEnvironmentVariable("WWW_HOSTS", "api.receipts.example=127.0.0.1:" + server.Port);
        Run("wait 3", "press start", "wait 4", "press store", "wait 2");
        // The banner shows once a stage has started, so the test can see item 0 hide it.
        Assert.True(IronSource.Agent.BannerShown);
        Run("press buy " + item, "wait 1.5");
        Assert.False(Active("LoadingPanel"));
        // Item 1 adds ten levels to tier 0, item 5 to tier 4 and item 6 to all five tiers, while
        // item 0 sets NoADS and item 7 sets DoubleCoin; the levels are also saved to prefs.
        Assert.Equal(levels, Levels());
        Assert.Equal(levels, new[] { "Upgrade_1_5", "Upgrade_5_10", "Upgrade_10_15", "Upgrade_15_20", "Upgrade_20_25" }.Select(ObscuredPrefs.GetInt));
        Assert.Equal((noAds, doubleCoin), ((bool)DataManager.NoADS, (bool)DataManager.DoubleCoin));
        Assert.Equal(noAds, !IronSource.Agent.BannerShown);
        Assert.Equal(noAds ? "AWESOME :D" : "          GET ->", Text("Store_NoADSText"));
        Assert.Equal(doubleCoin ? "AWESOME :D" : "          GET ->", Text("Store_DoublePurchaseText"));
        // A tier raised to level 10 is shown as LEVEL 11.
        if (item > 0 && item < 7) Assert.Equal($"LEVEL {levels.Max() + 1}", Text($"levelTexts[{System.Array.IndexOf(levels, 10)}]"));
        // Tier products are consumables: once confirmed, the store controller holds no receipt for
        // them.
        Assert.False(ADManagerProduct(Enums.Upgrade1_5).hasReceipt, "consumables are confirmed");
    }

    /// <summary>
    /// Reads ADManager's private static store controller by reflection and looks up the product by
    /// its id.
    /// </summary>
    static Product ADManagerProduct(string id) =>
        ((IStoreController)typeof(ADManager).GetField("m_StoreController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).products.WithID(id);

    [Fact]
    public void WithTheReceiptServerOutOfReachNothingIsGranted()
    {
        UnityPurchasing.Paid = true;
        int port;
        // Disposing the server right away leaves a port with nothing listening on it, so
        // validation gets no response.
        using (var server = ReceiptServer.Start()) port = server.Port;
        System.Environment.SetEnvironmentVariable("WWW_HOSTS", "api.receipts.example=127.0.0.1:" + port);
        Assert.Contains("Receipt validation No Response.", Run("wait 3", "press buy 0", "wait 1.5"));
        Assert.False(Active("LoadingPanel"));
        Assert.False((bool)DataManager.NoADS);
    }

    [Fact]
    public void RestoreSetsNoAdsAndDoubleCoinFromTheReceiptsOnAFreshStart()
    {
        // With nothing bought, restore grants nothing and the loading panel closes.
        Run("wait 3", "press restore");
        Assert.False(Active("LoadingPanel"));
        Assert.False((bool)DataManager.NoADS);
        UnityPurchasing.Paid = true;
        using var server = ReceiptServer.Start();
        System.Environment.SetEnvironmentVariable("WWW_HOSTS", "api.receipts.example=127.0.0.1:" + server.Port);
        Run("press buy 0", "wait 1.5", "press buy 7", "wait 1.5");
        // Deleting the prefs file before relaunching wipes local state, so the flags can come back
        // only through restore.
        System.IO.File.Delete(Prefs);
        Relaunch();
        Assert.False((bool)DataManager.NoADS);
        Run("wait 3", "press restore");
        // Restore sets NoADS and DoubleCoin from the receipts and writes both to prefs.
        Assert.Equal((true, true), ((bool)DataManager.NoADS, (bool)DataManager.DoubleCoin));
        Assert.True(ObscuredPrefs.GetBool("NoADS") && ObscuredPrefs.GetBool("DoubleCoin"));
        Assert.False(Active("LoadingPanel"));
    }
}
