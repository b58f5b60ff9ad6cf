using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    static long Won()
    {
        // The product is cast to long, which drops any fraction, and it reads Core.Score, so call
        // it after a throw has ended and before the next throw begins.
        return (long)(Core.Score * Game.Def.scoreToCurrency * App.CurrentPlanetDef.currencyMultiplier);
    }

    static void AssertMainMenu()
    {
        // The main menu counts as back when its Play button shows and no game-over text is left on
        // screen.
        Assert.Contains("[button] Play", Screen);
        Assert.DoesNotContain("GameOver/", Screen);
    }

    [Fact]
    public void GameOverDoublePaysTwiceOnceAndWithoutVideoCollectPaysOnce()
    {
        Throw();
        var won = Won();
        // A zero payout would make the doubling checks pass trivially, so the throw must earn
        // something.
        Assert.True(won > 0);
        Run("wait 3", "tap Double", "wait 3");
        // Starting from an empty balance, the total must be exactly twice the payout, so Double
        // pays once and not the plain amount as well.
        Assert.Equal(2 * won, App.GetCurrencies());
        AssertMainMenu();
        Assert.Contains("showInters", Activity.Calls);

        Run("tap Collect", "wait 2");
        // The second round is checked against this balance, so the first round's coins don't
        // affect it.
        var before = App.GetCurrencies();
        // With no video ready, the Double button is not offered, and Collect pays only the plain
        // payout.
        Activity.VideoReady = false;
        Throw();
        won = Won();
        Run("wait 3");
        Assert.DoesNotContain("[button] Double", Screen);
        Run("tap Collect", "wait 3");
        Assert.Equal(before + won, App.GetCurrencies());
        AssertMainMenu();
    }

    [Fact]
    public void LevelUpDoublePaysTwiceTheRewardsOnce()
    {
        App.DebugLevelUpReady();
        // The expected amount comes from the pending level-up before its popup appears, so the
        // test follows the game data.
        var rewards = App.PendingLevelUp.rewards.count;
        Run("wait 1");
        Assert.Contains("LevelUp/Coins: " + rewards, Screen);
        Run("tap Double", "wait 3");
        Assert.Equal(2 * rewards, App.GetCurrencies());
        // The player level must be 1 after doubling, so the level-up was applied only once.
        Assert.Equal(1, App.GetPlayerLevel());
        Assert.DoesNotContain("LevelUp/", Screen);
    }

    [Fact]
    public void IdleDoublePaysTwiceTheIdleRewardOnce()
    {
        Run("background");
        // Moves the saved leave time ten minutes back in UTC ticks while the app is in the
        // background, so coming back offers 10 coins.
        App.savedDataController.SavedData.lastLeaveTime = DateTime.UtcNow.AddMinutes(-10).Ticks;
        Run("foreground", "wait 1");
        Assert.Contains("IdleRewards/Coins: 10", Screen);
        // Double is tapped twice but the balance is 20, not 30 or 40, so a second tap must not pay
        // again.
        Run("tap Double", "tap Double", "wait 3");
        Assert.Equal(20, App.GetCurrencies());
        Assert.DoesNotContain("IdleRewards/", Screen);
    }

    [Fact]
    public void FreeUpgradeGoesThroughTheVideoAndMovesTheRotationOn()
    {
        App.SetLevel(SavedDataTUType.POWER_LEVEL, 1);
        // At power level 1 with the balance emptied, the upgrade is offered free at the price
        // "50".
        App.Poor();
        Run("wait 0.5");
        Assert.Contains("[button] PowerUpgrade \"50\" (ready) (free)", Screen);
        Run("tap PowerUpgrade", "wait 1");
        Assert.Contains("showVideo", Activity.Calls);
        // After the video the level index is 2, the free-upgrade rotation index moves to 1, and
        // the balance stays 0.
        Assert.Equal(2, App.GetCurrentLevelsHandler().PowerLevel.levelIdx);
        Assert.Equal(1, App.savedDataController.SavedData.currentFreeUpgradeIdx);
        Assert.Equal(0, App.GetCurrencies());
        Assert.DoesNotContain("(free)", Screen);
    }

    [Fact]
    public void NoAdPurchaseHidesTheBannerAndOtherProductsChangeNothing()
    {
        Assert.True(Activity.BannerShown);
        // An unknown product id leaves both the banner and the NO_AD count unchanged.
        App.OnIapBought("other");
        Assert.True(Activity.BannerShown);
        Assert.Equal(0, App.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.NO_AD));
        App.OnIapBought(Game.Def.noAdProductId);
        Assert.False(Activity.BannerShown);
        // Spaces are removed before searching, so the check does not depend on how save.json is
        // formatted.
        Assert.Contains("\"type\":2,\"count\":1", File.ReadAllText(Path.Combine(folder, "save.json")).Replace(" ", ""));
    }

    [Fact]
    public void ClosedVideoPaysUndoubledAndBackExits()
    {
        Throw();
        var won = Won();
        Run("wait 3");
        // Sends the ad callback straight to AppController with "0", and the test then expects the
        // plain payout.
        GameObject.Find("AppController").SendMessage("Ads_Method", "0");
        Run("wait 3");
        Assert.Equal(won, App.GetCurrencies());
        AssertMainMenu();

        // From the main menu, back exits the app: the exit call is recorded and the host stops
        // running.
        Run("back");
        Assert.Contains("exit", Activity.Calls);
        Assert.False(Host.Running);
    }

    [Fact]
    public void AdsOffHideTheDoubleAndRunTheFailedActionAndNoFreeUpgradeBelowTheMinimum()
    {
        App.Poor();
        Run("wait 0.5", "tap PowerUpgrade", "wait 1");
        // With the balance emptied at level 0, no free upgrade is offered, so tapping does
        // nothing.
        Assert.Equal(0, App.GetCurrentLevelsHandler().PowerLevel.levelIdx);

        App.adController.disableAds = true;
        App.DebugLevelUpReady();
        var rewards = App.PendingLevelUp.rewards.count;
        Run("wait 1");
        Assert.Contains("LevelUp/Coins: " + rewards, Screen);
        Assert.DoesNotContain("[button] Double", Screen);
        var failed = false;
        // When ads are off, DoubleLevelUp runs the failure action it was given and plays no video.
        App.DoubleLevelUp(() => failed = true);
        Assert.True(failed);
        Run("tap Collect", "wait 3");
        Assert.Equal(rewards, App.GetCurrencies());
        Assert.DoesNotContain("showVideo", Activity.Calls);
    }

    [Fact]
    public void DemoScreenButtonsReachTheAdSdk()
    {
        Host.Reset();
        Game.Boot(folder, "Demo");
        // Counters are read first so that only the changes caused by these taps are checked.
        var shown = YumiMediationSDK_Unity.InterstitialsShown;
        var played = YumiMediationSDK_Unity.VideosPlayed;
        // Presenting or playing before any init must not count; the button labels match the demo
        // scene's own spelling.
        Run("wait 0.1", "tap init banner", "tap reomve banner", "tap present interstital", "tap play video");
        Assert.True(Logged("width = 320.00 , height = 50.00"));
        Assert.False(YumiMediationSDK_Unity.BannerShown);
        Assert.Equal(shown, YumiMediationSDK_Unity.InterstitialsShown);
        Assert.Equal(played, YumiMediationSDK_Unity.VideosPlayed);
        Run("tap init interstital", "tap present interstital", "tap init video", "tap play video", "tap request splash", "tap present Debug center");
        Assert.Equal(shown + 1, YumiMediationSDK_Unity.InterstitialsShown);
        Assert.Equal(played + 1, YumiMediationSDK_Unity.VideosPlayed);
        Assert.True(YumiMediationSDK_Unity.DebugCenterShown);
        Assert.True(Logged("[yumi] showYumiAdsSplash"));
    }
}
