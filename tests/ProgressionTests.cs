/*
 * Plays the meta game as a user would: it levels up from throws or debug calls, collects rewards,
 * buys upgrades, picks skins, travels between planets, pauses, and uses the settings and rate
 * popups, checking saved state through App and the visible result through Screen text. Shows takes
 * one snapshot of the screen and checks every item against it, and LevelUpOnce turns a debug call
 * into exactly one collected level-up. Some tests call App members directly, one through
 * reflection, to reach a state quickly, and Restart is used where a choice must survive.
 */
using System.Linq;
using StandIn;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Pooling;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Progression and menus, as a player (or a debug menu) uses them.
public class ProgressionTests : GameTest
{
    static long Coins { get { return App.GetCurrencies(); } }

    /// <summary>
    /// One snapshot is taken and every item must be a substring of it, so all hold in the same
    /// frame.
    /// </summary>
    static void Shows(params string[] items)
    {
        var screen = Screen;
        foreach (var item in items)
            Assert.Contains(item, screen);
    }

    // A level-up popup from the debug call, collected: one level up, with its rewards.
    static void LevelUpOnce()
    {
        App.DebugLevelUpReady();
        Run("wait 0.1", "tap Collect", "wait 1");
    }

    [Fact]
    public void AFarThrowRaisesSeveralLevelsAndCollectPaysTheSummedRewardsOnce()
    {
        Throw(0.85f);
        var score = Core.Score;
        Assert.True(score > App.GetTargetDist());
        Run("tap Collect", "wait 0.1");
        // Coins fresh from the pool run one move each.
        Assert.All(Object.FindObjectsOfType<UIMoveToTarget>(), c => Assert.Single(Engine.coroutines, co => co.owner == c));
        Run("wait 1.9");
        var coins = Coins;
        long level = 1, rewards = 0;
        // Counts thresholds passed: level starts at 1, and each time the score beats
        // GetDistLevel(level - 1) it adds that level's reward and steps on; e.g. thresholds 100
        // and 250 and a score of 300 add rewards 1 and 2 and stop at 3, and the decrement below
        // leaves 2.
        for (; score > Game.Def.GetDistLevel(level - 1); level++)
            rewards += Game.Def.GetLevelReward(level).count;
        level--;
        // The stored level counts from zero and is shown one higher, so the popup says level + 1
        // while GetPlayerLevel returns level.
        Shows("LevelUp/LevelBefore: 1", "LevelUp/LevelAfter: " + (level + 1), "LevelUp/Coins: " + rewards, "UnlockedFold(Clone)/Image: [Dart]",
            "UnlockedTexture(Clone)/Image: [Blue]");

        Run("tap Collect", "wait 0.2", "tap Collect");
        var flying = Object.FindObjectsOfType<UIMoveToTarget>();
        Assert.NotEmpty(flying);
        Run("wait 1");
        // A second later every coin is back in the pool and the first rests at (-400, 900); the
        // coins are paid once, as the summed rewards.
        Assert.All(flying, c => Assert.False(c.GetComponent<PooledObject>().Used));
        Assert.Equal(new Vector2(-400, 900), ((RectTransform)flying[0].transform).anchoredPosition);
        Assert.Equal(coins + rewards, Coins);
        Assert.Equal(level, App.GetPlayerLevel());
        Shows("HUD/Level: " + (level + 1), "MainMenu/Level: " + (level + 1), "HUD/TargetDist: " + Game.Def.GetDistLevel(level), "[button] Skins \"new!\"");
    }

    [Fact]
    public void LevelUpRewardsSumOverTheLevelsPassedAndLeaveTheTableAlone()
    {
        // Calls the private PlayerLevelInc through reflection with a distance just past
        // GetDistLevel(4), which must land on level 5 with the five rewards summed, while the
        // three-entry rewardLevels table keeps its own counts.
        typeof(AppController).GetMethod("PlayerLevelInc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(App, new object[] { (long)Game.Def.GetDistLevel(4) + 1 });
        Assert.Equal(5, App.PendingLevelUp.newLevel);
        Assert.Equal(100 + 150 + 200 + 250 + 300, App.PendingLevelUp.rewards.count);
        Assert.Equal(new[] { 50L, 100, 150 }, Game.Def.rewardLevels.Select(r => r.count));
    }

    [Fact]
    public void UpgradeButtonsPayTheCostAndRaiseTheirLevelOrRefuseWithoutCurrency()
    {
        Run("tap PowerUpgrade", "wait 1");
        // With no coins the tap changes nothing: the index stays 0, shown as level 1 with cost 20.
        Assert.Equal(0, App.GetCurrentLevelsHandler().PowerLevel.levelIdx);
        Shows("PowerUpgrade/Level: 1", "PowerUpgrade/Cost: 20", "HUD/Coins: 0");

        App.Rich();
        foreach (var name in new[] { "PowerUpgrade", "LiftUpgrade", "BlowUpgrade", "IdleUpgrade" })
        {
            Run("tap " + name);
            Shows(name + "/Level: 2", name + "/Cost: 50");
        }
        Run("wait 1");
        // Four buys at 20 each from Rich's 100000 leave 99920; each index moves from 0 to 1, shown
        // as level 2 with the next cost 50.
        Assert.Equal(100000 - 4 * 20, Coins);
        Shows("HUD/Coins: 99920");
        var levels = App.GetCurrentLevelsHandler();
        Assert.Equal(new[] { 1, 1, 1, 1 }, new BaseLevelHandler[] { levels.PowerLevel, levels.LiftLevel, levels.BlowLevel, levels.IdleLevel }.Select(l => l.levelIdx));
    }

    [Fact]
    public void UnlockedSkinsAreSelectedAndKeptLockedOnesNotAndNewOnesBadgedUntilSelected()
    {
        Run("tap Skins", "wait 0.1");
        // Slot states, as the later steps show: 0 is the selected skin, 1 unlocked but not
        // selected, 2 locked, so tapping FoldSlot_2 keeps Classic.
        Shows("Foldings/FoldSlot_0: state=0", "Foldings/FoldSlot_2: state=2", "FoldSlot_2/Image: [Glider]", "TextureSlot_2/Image: [Red]");
        Run("tap FoldSlot_2", "tap Close", "wait 1");
        Assert.Equal("Classic", App.CurrentFolding.name);

        LevelUpOnce();
        Shows("[button] Skins \"new!\"");
        Run("tap Skins", "wait 0.1");
        // The level-up unlocks slot 1 with a new! badge while slot 2 stays locked and unbadged;
        // selecting both clears their badges and the menu's.
        Shows("FoldSlot_1/New: new!", "TextureSlot_1/New: new!", "Foldings/FoldSlot_1: state=1", "Foldings/FoldSlot_2: state=2");
        Assert.DoesNotContain("FoldSlot_2/New", Screen);
        Run("tap FoldSlot_1", "tap TextureSlot_1", "wait 0.1");
        Shows("Foldings/FoldSlot_1: state=0", "Foldings/FoldSlot_0: state=1", "Textures/TextureSlot_1: state=0");
        Assert.DoesNotContain("Slot_1/New", Screen);
        Assert.DoesNotContain("Skins \"new!\"", Screen);
        var visual = Core.plane.GetComponentInChildren<PlaneVisual>();
        Assert.StartsWith("Dart", visual.name);
        Assert.Equal("Blue", visual.GetComponentInChildren<Renderer>().sharedMaterial.name);

        Restart();
        Assert.Equal("Dart", App.CurrentFolding.name);
        Assert.Equal("Blue", App.CurrentTexture.name);
    }

    [Fact]
    public void PlanetsOpenWhenUnlockedBehindTheLoadingScreenWithTheirPopupsOnce()
    {
        Run("tap Travel", "wait 0.1");
        Shows("LockedPlanet/Icon: [Moon]", "LockedPlanet/Needed: 1");
        Run("tap Close", "wait 0.1");

        LevelUpOnce();
        Shows("UnlockedPlanet/Icon: [Moon]", "MainMenu/Travel: locked=False");
        Run("tap Go");
        Shows("LoadingScreen/Planet: [Moon]");
        WaitUntil(() => !App.IsLoadingPlanet);
        Run("wait 0.1");
        Shows("HUD/PlanetIcon: [MoonSmall]", "HUD/TargetsMax: 2", "HUD/Level: 1", "NewPlanet/Icon: [Moon]");
        Assert.DoesNotContain("LoadingScreen", Screen);
        // Once the later travels end on Moon, neither the NewPlanet nor the UnlockedPlanet popup
        // shows again, so each appears only once.
        Run("tap OK", "tap PlanetButtonTravel");
        WaitUntil(() => !App.IsLoadingPlanet);
        Run("wait 0.1", "tap Travel");
        WaitUntil(() => !App.IsLoadingPlanet);
        Run("wait 0.1");
        Assert.Equal("Moon", App.CurrentPlanetDef.name);
        Assert.DoesNotContain("NewPlanet", Screen);
        Assert.DoesNotContain("UnlockedPlanet", Screen);
    }

    [Fact]
    public void PlanetUnlockConditions()
    {
        var planets = Game.Def.planets;
        // At start only the first planet is open, and planets[1]'s condition holds at level 1;
        // Earth at level 1 and one Moon target open all three.
        Assert.Equal(new[] { true, false, false }, planets.Select(App.IsPlanetUnlocked));
        Assert.True(App.IsUnlocked(planets[1].unlockCondition, 1));
        App.GetPlanetData("Earth").level = 1;
        App.GetPlanetData("Moon").unlockedTargets.Add("Target1");
        Assert.Equal(new[] { true, true, true }, planets.Select(App.IsPlanetUnlocked));
    }

    [Fact]
    public void BackgroundPausesAThrowOnlyAndResumeCountsDownWhileQuitGoesBack()
    {
        Run("background", "wait 0.5");
        Assert.DoesNotContain("Paused", Screen);
        Assert.Equal(1, Time.timeScale);

        WaitUntil(() => Core.Aiming && !App.IsLoadingPlanet, 5);
        // Backgrounding while aiming does nothing, but a second into a throw it pauses: time stops
        // and the plane holds still.
        Run("touch 0.5 0.5", "release", "wait 1", "background");
        var at = Core.plane.transform.position;
        Run("wait 2");
        Shows("PausePanel/Title: Paused", "[button] Resume");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(at, Core.plane.transform.position);

        Run("tap Resume", "wait 1");
        // The resume countdown starts at 3, and the plane stays frozen until it ends.
        Shows("Pause/Resuming: 3");
        Assert.Equal(at, Core.plane.transform.position);
        Run("wait 3");
        Assert.DoesNotContain("Pause", Screen);
        Assert.NotEqual(at, Core.plane.transform.position);

        Run("background", "tap Quit", "wait 1");
        Assert.False(Core.Started);
        Shows("[button] Play", "MainMenu/Level: 1");
        Assert.DoesNotContain("Pause", Screen);
    }

    [Fact]
    public void SettingsKeepVibrationOffShowTheVersionOpenPrivacyAndCloseOnce()
    {
        // The Vibration toggle is switched off before Privacy and Close; after Restart it still
        // reads off, and a perfect launch vibrates zero times.
        Run("tap Settings", "wait 0.1", "tap Vibration", "tap Privacy", "tap Close", "wait 1");
        Assert.True(Logged("[device] OpenURL https://example.com/privacy"));
        Assert.Single(Activity.Calls, "close_unity");
        Restart();
        Run("tap Settings", "wait 0.1");
        Shows("[toggle] Vibration: off", "Settings/Version: v1.0");
        Run("tap Close", "wait 0.5");
        WaitUntil(() => Core.Aiming && !App.IsLoadingPlanet && Core.LaunchForceRatio > 0.95f, 5);
        Run("touch 0.5 0.5", "release");
        Assert.True(Core.PerfectLaunch);
        Assert.Equal(0, Device.Vibrations);
    }

    [Fact]
    public void RatePopupRecordsTheAskAndRateOpensTheStorePage()
    {
        App.DebugLevelUp();
        Run("tap Settings", "tap RateUs", "wait 0.1");
        Shows("RatePopup/Title: Enjoying the game?");
        Assert.Equal(1, App.savedDataController.SavedData.rateAskedLevel);
        Run("tap No", "wait 0.1");
        Assert.DoesNotContain("RatePopup", Screen);
        Run("tap RateUs", "tap Rate", "wait 0.1");
        Assert.True(Logged("[device] OpenURL https://play.google.com/store/apps/details?id=com.example.paperplane"));
        Assert.Equal(-2, App.savedDataController.SavedData.rateAskedLevel);
        Assert.DoesNotContain("RatePopup", Screen);
    }

    [Fact]
    public void ShouldAskRateFromTheMinLevelThenEveryDeltaLevelsUntilAccepted()
    {
        var data = App.GetCurrentPlanetData();
        data.level = 1;
        // Asking starts at level 2; after an ask at level 2, level 4 is too soon and 5 asks again,
        // a gap of 3, and accepting stops all further asks.
        Assert.False(App.ShouldAskRate());
        data.level = 2;
        Assert.True(App.ShouldAskRate());
        App.RateAsked();
        data.level = 4;
        Assert.False(App.ShouldAskRate());
        data.level = 5;
        Assert.True(App.ShouldAskRate());
        App.RateAccepted();
        Assert.False(App.ShouldAskRate());
    }

    [Fact]
    public void DebugCallsShowTheirChangeOnScreen()
    {
        App.Rich();
        Run("wait 1");
        Shows("HUD/Coins: 100000");
        App.RichMax();
        Run("wait 1");
        // This equals int.MaxValue plus the 100000 from Rich, so the count is kept past the int
        // range.
        Shows("HUD/Coins: 2147583647");
        App.Poor();
        Run("wait 1");
        Shows("HUD/Coins: 0");
        App.DebugLevelUp();
        Run("wait 0.1");
        Shows("HUD/Level: 2", "MainMenu/Level: 2");
        App.DebugLevelUpReady();
        Run("wait 1");
        Shows("LevelUp/LevelAfter: 3", "LevelUp/Coins: 150");
        Run("tap Collect", "wait 1");
        Shows("HUD/Level: 3", "HUD/Coins: 150");
        App.UnlockAllTargets();
        Run("touch 0.5 0.5", "release", "wait 1");
        Shows("HUD/Targets: 3");
        App.ResetData();
        Run("wait 1");
        Shows("HUD/Coins: 0", "HUD/Level: 1", "MainMenu/Level: 1");
        Assert.Equal(0, App.GetUnlockedTargetCount());
    }

    [Fact]
    public void ToolkitHelpers()
    {
        var fps = GameObject.Find("HUD").transform.Find("Fps");
        Assert.False(fps.gameObject.activeSelf);
        fps.GetComponent<FpsCounter>().ToggleVisibility();
        Run("wait 1.5");
        Shows("HUD/Fps: 60");

        var go = new GameObject("Probe");
        var once = new GameObject("Once").AddComponent<DisableOnStart>();
        Run("wait 0.1");
        Assert.False(once.gameObject.activeSelf);
        var label = new GameObject("Label").AddComponent<Text>();
        label.transform.SetParent(go.transform, false);
        go.AddComponent<TextWrapper>().text = "hello";
        Assert.Equal("hello", label.text);
        Text found = null;
        // Finds the Text child and fills the ref; once the label is destroyed, the lookup on go
        // itself fails.
        Assert.True(go.transform.GetRequiredComponentInChildren(ref found));
        Assert.Same(label, found);
        Object.DestroyImmediate(label);
        Assert.False(go.transform.GetRequiredComponent(ref found));
        Assert.True(go.AddComponent<UITouchable>().Raycast(Vector2.zero, null));

        // With an instance the store page opens; after it is destroyed, the call only logs that
        // none exists.
        RatingManager.TryOpenRating();
        Assert.True(Logged("OpenURL https://play.google.com"));
        Object.DestroyImmediate(RatingManager.Instance.gameObject);
        RatingManager.TryOpenRating();
        Assert.True(Logged("TryOpenRating but there is not RatingManager"));
    }
}
