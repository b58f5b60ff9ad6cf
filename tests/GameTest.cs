using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Runs the game as the start program joins it: its scene, its data, its commands, in a save folder of
// the test's own.
public abstract class GameTest : EngineTest
{
    protected GameTest()
    {
        Boot();
    }

    protected void Boot()
    {
        Game.Boot(folder);
        Run("wait 1");
    }

    // Quits as the player would, then starts the game again on the same save folder.
    protected void Restart()
    {
        Run("quit");
        Boot();
    }

    protected static AppController App { get { return AppController.instance; } }
    protected static CoreGameController Core { get { return App.coreGame; } }
    protected static string Screen { get { return Device.Screen(); } }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines)
            Commands.Run(line);
    }

    // Frames until the condition holds, at most the given seconds of game time.
    protected static void WaitUntil(Func<bool> condition, float seconds = 90)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
            Host.Frame();
        Assert.True(condition(), "timed out");
    }

    // Touches when the strength bar reads about `strength` (0..1), releases, and flies until the throw
    // ends on the ground.
    protected static void Throw(float strength = 0.6f)
    {
        WaitUntil(() => Core.Aiming && !App.IsLoadingPlanet && Mathf.Abs(Core.LaunchForceRatio - strength) < 0.02f, 5);
        Run("touch 0.5 0.5", "release");
        Assert.True(Core.Started);
        WaitUntil(() => Core.GameOver);
    }

    protected static bool Logged(string text)
    {
        return Host.Log.Any(l => l.Contains(text));
    }
}
