using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Pooling;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine anew, in a save folder of its own.
public abstract class EngineTest : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps test folders from colliding.
    /// </summary>
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "paperplane-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Directory.CreateDirectory(folder);
        Host.Reset();
        // Set after Reset so that saves made during the test go to this folder.
        Host.persistentDataPath = folder;
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(folder, true);
    }

    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // Passing false keeps the local transform, and a null parent leaves the object at the
        // scene root.
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }
}

public class PoolsManagerTests : EngineTest
{
    PoolsManager pools;
    PooledObject prefab;

    public PoolsManagerTests()
    {
        // Runs on Host.Start and sets private fields through MainScene.Set before the manager
        // starts, so two coins are preloaded.
        Host.RegisterScene("Pools", () =>
        {
            pools = Make<PoolsManager>("Pools");
            MainScene.Set(pools, "poolsContainer", new GameObject("Container").transform);
            prefab = Host.Prefab("Coin").AddComponent<PooledObject>();
            MainScene.Set(pools, "preloadPrefabs", new List<PoolsManager.PreloadPrefab> { new PoolsManager.PreloadPrefab { prefab = prefab, preloadCount = 2 } });
        });
        Host.Start("Pools");
    }

    [Fact]
    public void PreloadedObjectsAreReusedOldestFirstAndReleasedObjectsComeBack()
    {
        var parent = new GameObject("Parent").transform;
        var a = PoolsManager.InstantiatePrefab(prefab, parent, startActive: true);
        // Preloaded instances are numbered in creation order, and the third request creates
        // Coin_2.
        Assert.Equal("Coin_0", a.name);
        Assert.Same(parent, a.transform.parent);
        Assert.True(a.gameObject.activeSelf && a.Used);
        var b = PoolsManager.InstantiatePrefab(prefab, parent);
        var c = PoolsManager.InstantiatePrefab(prefab, parent);
        Assert.Equal("Coin_2", c.name);
        // By default, objects are handed out inactive.
        Assert.False(b.gameObject.activeSelf);

        PoolsManager.ReleaseObject(a.gameObject);
        Assert.False(a.Used || a.gameObject.activeSelf);
        // The released object is the one returned by the next request.
        Assert.Same(a, PoolsManager.InstantiatePrefab(prefab, parent));

        pools.SaveCurrentToPreloading();
        var preload = (List<PoolsManager.PreloadPrefab>)typeof(PoolsManager).GetField("preloadPrefabs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pools);
        // Saving the current pool raises the preload count to 3, the number created; the field is
        // private, so reflection reads it.
        Assert.Equal(3, preload.Single().preloadCount);
    }

    [Fact]
    public void ReleaseAllPooledChildrenFreesOnlyUsedOnesAndUnpooledObjectsAreDestroyed()
    {
        var parent = new GameObject("Parent").transform;
        var a = PoolsManager.InstantiatePrefab(prefab, parent, startActive: true);
        var b = PoolsManager.InstantiatePrefab(prefab, parent, startActive: false);
        PoolsManager.ReleaseAllPooledChildren(parent);
        Assert.Equal(0, parent.childCount);
        Assert.False(a.Used || b.Used);

        var plain = new GameObject("Plain");
        PoolsManager.ReleaseObject(plain);
        Host.Frame();
        // The object was not pooled, so releasing destroys it one frame later, and Unity's == then
        // reports null.
        Assert.True(plain == null);
    }
}

public class SavedDataTests : EngineTest
{
    /// <summary>
    /// Each call creates a new controller on the same file, so a second controller shows what the
    /// first one saved.
    /// </summary>
    SavedDataController Controller()
    {
        var controller = Make<SavedDataController>("Saved");
        MainScene.Set(controller, "dataPath", "save.json");
        return controller;
    }

    [Fact]
    public void MissingFileGivesInitialDataThatIsSavedAndLoadedBack()
    {
        var controller = Controller();
        // A value of -1 marks the initial data.
        Assert.Equal(-1, controller.SavedData.rateAskedLevel);
        Assert.True(File.Exists(Path.Combine(folder, "save.json")));
        controller.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, 42);
        controller.SaveData();

        Assert.Equal(42, Controller().SavedData.inventory.GetCount(SavedDataTUType.CURRENCY));

        controller.ResetData();
        Assert.Equal(0, Controller().SavedData.inventory.GetCount(SavedDataTUType.CURRENCY));
    }

    [Fact]
    public void BrokenFileGivesInitialData()
    {
        File.WriteAllText(Path.Combine(folder, "save.json"), "{ not json");
        Assert.Equal(-1, Controller().SavedData.rateAskedLevel);
        // LoadData succeeds afterwards, so the controller replaced the broken file.
        Assert.True(PersitantDataUtils.LoadData("save.json", out SavedData data));
        Assert.NotNull(data.planetsData);
    }
}

public class PauseControllerTests : EngineTest
{
    [Fact]
    public void OnlyAStartedGamePausesAndResumeWaitsForTheCountdown()
    {
        var pause = Make<PauseController>("Pause");
        int paused = 0, resumed = 0;
        pause.onGamePaused.AddListener(() => paused++);
        pause.onGameResumed.AddListener(() => resumed++);

        // Before StartGame, an application pause is ignored.
        Host.Broadcast("OnApplicationPause", true);
        Assert.False(pause.Paused);

        pause.StartGame();
        Host.Broadcast("OnApplicationPause", true);
        Assert.True(pause.Paused);
        Assert.Equal(1, paused);

        pause.Resume();
        Assert.False(pause.Paused);
        Assert.Equal(1, resumed);

        // With a 2-second countdown, Resume keeps the game Paused while Resuming, and it finishes
        // after about 2 seconds.
        MainScene.Set(pause, "resumingCountdown", 2);
        pause.Pause();
        pause.Resume();
        Assert.True(pause.Resuming && pause.Paused);
        Host.Wait(1);
        Assert.InRange(pause.ResumingRemainingTime, 0.9f, 1.1f);
        Host.Wait(1.1f);
        Assert.False(pause.Paused || pause.Resuming);
        Assert.Equal(2, resumed);
    }
}

public class UIMenusControllerTests : EngineTest
{
    [Fact]
    public void AwakeLeavesOnlyTheDefaultMenuAndPopupsStackOnce()
    {
        UIMenusController controller = null;
        UIMenuBase main = null, other = null;
        Host.RegisterScene("Menus", () =>
        {
            controller = Make<UIMenusController>("Root");
            main = Make<UIMenuBase>("Main", controller.transform);
            other = Make<UIMenuBase>("Other", controller.transform);
            controller.defaultMenu = main;
        });
        Host.Start("Menus");
        // Two frames pass before each check so that the visibility changes have settled.
        Host.Frame();
        Host.Frame();
        Assert.True(main.gameObject.activeSelf);
        Assert.False(other.gameObject.activeSelf);

        other.Show();
        controller.HideAllExcept(other);
        Host.Frame();
        Host.Frame();
        Assert.True(other.gameObject.activeSelf);
        Assert.False(main.gameObject.activeSelf);

        controller.HideAll();
        Host.Frame();
        Host.Frame();
        Assert.False(other.gameObject.activeSelf);
    }
}

public class RandomExtensionsTests
{
    [Fact]
    public void DrawsStayInTheirRangesAndCoverThem()
    {
        // A fixed seed makes the draws the same on every run.
        var random = new System.Random(3);
        var seen = new HashSet<int>();
        for (int i = 0; i < 400; i++)
        {
            // With the bounds given in reverse, MinMax still returns values from 2 to 5 inclusive,
            // and 400 draws produce all 4 of them.
            var v = random.MinMax(5, 2);
            Assert.InRange(v, 2, 5);
            seen.Add(v);
            Assert.InRange(random.MinMax(1f, 3f), 1f, 3f);
            Assert.InRange(random.ListIndex(3), 0, 2);
        }
        Assert.Equal(4, seen.Count);
        // Equal bounds return that value.
        Assert.Equal(7, random.MinMax(7, 7));
        Assert.Contains(random.ListElem(new List<string> { "a", "b" }), new[] { "a", "b" });
        // Twenty draws should give both true and false.
        Assert.Contains(true, Enumerable.Range(0, 20).Select(_ => random.Bool()));
        Assert.Contains(false, Enumerable.Range(0, 20).Select(_ => random.Bool()));
    }
}
