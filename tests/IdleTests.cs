/*
 * Tests the idle reward: time away, taken from the saved lastLeaveTime, turns into coins in a
 * popup that pays once. Away moves that saved time back, and callers run it between "background"
 * and "foreground". Collect checks the popup, taps Collect and checks that the HUD matches the
 * balance. The numbers traced: 10 minutes gives 10 coins, 300 seconds gives 5, and 5 hours is
 * capped at 120. After two idle upgrades, 50 seconds gives nothing and 600 seconds gives 40.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class IdleTests : GameTest
{
    // Moves the saved idle clock back, as if the app had been left that long ago.
    static void Away(double seconds)
    {
        // Subtracting ticks makes the absence look longer by that many seconds.
        App.savedDataController.SavedData.lastLeaveTime -= TimeSpan.FromSeconds(seconds).Ticks;
    }

    void Collect(long coins)
    {
        Run("wait 1");
        Assert.Contains("IdleRewards/Title: Welcome back!", Screen);
        Assert.Contains("Collect/Coins: " + coins, Screen);
        Run("tap Collect", "wait 2");
        Assert.DoesNotContain("IdleRewards", Screen);
        Assert.Contains("HUD/Coins: " + App.GetCurrencies(), Screen);
    }

    [Fact]
    public void ComingBackAfterQuitOrBackgroundOpensThePopupThatPaysOnce()
    {
        Run("quit");
        var save = Path.Combine(folder, "save.json");
        var json = File.ReadAllText(save);
        // After quit, the leave time is read as raw digits from the save file.
        var left = long.Parse(Regex.Match(json, "\"lastLeaveTime\":(\\d+)").Groups[1].Value);
        Assert.True(left > 0);
        // Rewrites the stored number ten minutes earlier so that the next boot sees a 10-minute
        // absence.
        File.WriteAllText(save, json.Replace(left.ToString(), (left - TimeSpan.FromMinutes(10).Ticks).ToString()));
        Boot();
        Collect(10);
        Assert.Equal(10, App.GetCurrencies());
        // Another wait leaves the balance at 10, so the popup does not pay twice.
        Run("wait 2");
        Assert.Equal(10, App.GetCurrencies());

        Run("background");
        Away(300);
        Run("foreground");
        Collect(5);
        Assert.Equal(15, App.GetCurrencies());

        // A quick background and foreground, or a restart, must not open the popup again.
        Run("background", "wait 1", "foreground", "wait 1");
        Assert.DoesNotContain("IdleRewards", Screen);
        Restart();
        Run("wait 1");
        Assert.DoesNotContain("IdleRewards", Screen);
        Assert.Equal(15, App.GetCurrencies());
    }

    [Fact]
    public void RewardFollowsTheMinimumTheCapAndTheIdleLevelAndIsAppliedOnce()
    {
        var idle = App.idleController;
        long given = 0;
        // Adds up every reward the controller announces, so the test can check the total paid.
        idle.onRewardsGivenEvent.AddListener(r => given += r.count);

        Run("background");
        Away(5 * 3600);
        Run("foreground", "wait 0.1");
        Assert.True(idle.ShouldGiveIdleRewards());
        Assert.Equal(120, idle.GetPendingIdleRewards().count);
        // Applying the reward directly and then tapping Collect still gives 120, not 240, so the
        // reward is applied once.
        idle.ApplyPendingIdleRewards();
        Run("wait 1", "tap Collect", "wait 2");
        Assert.False(idle.ShouldGiveIdleRewards());
        Assert.Equal(120, App.GetCurrencies());
        Assert.Equal(120, given);
        Assert.Contains("\"count\":120", File.ReadAllText(Path.Combine(folder, "save.json")));

        Run("tap IdleUpgrade", "wait 1", "tap IdleUpgrade", "wait 1");
        Assert.Equal(2, App.GetCurrentLevelsHandler().IdleLevel.levelIdx);
        Run("background");
        Away(50);
        Run("foreground", "wait 0.1");
        // 50 seconds is below the minimum absence, so no reward is due.
        Assert.False(idle.ShouldGiveIdleRewards());
        Run("background");
        Away(600);
        Run("foreground", "wait 0.1");
        Assert.Equal(40, idle.GetPendingIdleRewards().count);
    }
}
