/*
 * Checks what booting does: the Earth planet scene loads with three targets, the main menu text
 * appears, music starts, and the save file is written and kept across a restart. It also checks
 * that an old-format save is moved into the default planet's data, and that typed commands reach
 * both the UI and gameplay.
 */
using System.IO;
using StandIn;
using UnityEngine.EventSystems;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartLoadsTheDefaultPlanetAndShowsTheMainMenuThenKeepsTheSave()
    {
        Assert.False(App.IsLoadingPlanet);
        Assert.Equal("Earth", App.CurrentPlanetDef.name);
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Planet_Earth").IsValid());
        Assert.Equal(3, Core.targets.Length);
        var screen = Screen;
        foreach (var item in new[] { "MainMenu/Level: 1", "MainMenu/Version: v1.0", "MainMenu/BestScore: 0", "[button] PowerUpgrade", "[button] LiftUpgrade",
            "[button] BlowUpgrade", "[button] IdleUpgrade", "PowerUpgrade/Cost: 20", "[button] Travel", "[button] Play" })
            Assert.Contains(item, screen);
        Assert.Contains("start_music", Activity.Calls);
        Assert.True(File.Exists(Path.Combine(folder, "save.json")));

        App.Rich();
        Restart();
        Assert.Equal(100000, App.GetCurrencies());
        Assert.Contains("HUD/Coins: 100000", Screen);
    }

    [Fact]
    public void OldSaveMigratesIntoTheDefaultPlanet()
    {
        Host.Reset();
        File.WriteAllText(Path.Combine(folder, "save.json"),
            "{\"inventory\":{\"items\":[{\"type\":10,\"count\":321},{\"type\":11,\"count\":2},{\"type\":110,\"count\":4}]},\"unlockedTargets\":[\"Target2\"]}");
        Boot();
        var earth = App.GetCurrentPlanetData();
        // The array's order is level, balloon count, best distance, taken from the three inventory
        // items.
        Assert.Equal(new[] { 2L, 4L, 321L }, new[] { earth.level, earth.baloonCount, earth.bestDistance });
        Assert.Equal(new[] { "Target2" }, earth.unlockedTargets);
        // The old target list is emptied after migration, so it is not applied a second time.
        Assert.Empty(App.savedDataController.SavedData.GetOldUnlockedTarget());
        // The menu shows 3 for a stored level of 2.
        Assert.Contains("MainMenu/Level: 3", Screen);
    }

    [Fact]
    public void CommandsReachTheGame()
    {
        Run("tap Settings");
        Assert.Equal("Settings", EventSystem.current.currentSelectedGameObject.name);
        Run("wait 1");
        Assert.Contains("[toggle] Vibration: on", Screen);
        Run("tap no such thing");
        // A tap on an unknown button is logged and does not throw.
        Assert.True(Logged("no such button: no such thing"));

        Run("tap Close", "wait 1", "touch 0.5 0.5");
        Assert.True(Core.Started);
        // A touch starts the throw, and a sideways move then turns it.
        Run("move 0.7 0.5");
        Assert.True(Core.HasTurned);
    }
}
