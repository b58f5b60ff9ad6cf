/*
 * Drives the game through StandIn text commands (touch, move, release, tap, wait) and checks a
 * throw end to end: Core and Plane state, the App's saved progress, the screen text and the device
 * counters. Launch waits for the strength bar to reach a wanted ratio before a centre tap, SteerTo
 * feeds sideways finger moves at each polled step until a condition holds, and Collect clears the
 * game-over popup so the next throw can start. Each test's steps run in order, so every assertion
 * depends on the game time that earlier commands let pass.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The throw, its targets, balloon and winds, the game over, the HUD and the camera.
public class FlightTests : GameTest
{
    static Plane Plane { get { return Core.plane; } }

    static void Launch(float strength)
    {
        // Waits, with a limit of 5, until aiming with no planet loading and the bar within 0.02 of
        // the wanted ratio, so 0.6 accepts 0.58 to 0.62; the centre touch and release then throw.
        WaitUntil(() => Core.Aiming && !App.IsLoadingPlanet && Mathf.Abs(Core.LaunchForceRatio - strength) < 0.02f, 5);
        Run("touch 0.5 0.5", "release");
    }

    static void Collect()
    {
        // At most three taps, each followed by a wait of 1, stopping once no Collect button is on
        // screen; the cap keeps a popup that never closes from looping the test.
        for (int i = 0; i < 3 && Screen.Contains("[button] Collect"); i++)
            Run("tap Collect", "wait 1");
    }

    // Holds the finger and drags it sideways toward a point, as a player steers, until the condition holds.
    static void SteerTo(Transform point, Func<bool> until)
    {
        Run("touch 0.5 0.5");
        WaitUntil(() =>
        {
            var up = -Plane.GetGravityDir();
            var to = Vector3.ProjectOnPlane(point.position - Plane.transform.position, up);
            var ahead = Vector3.ProjectOnPlane(Plane.GetActualForwardDir(), up);
            // Signed angle over 120: the cross product's sign along up tells left from right, so a
            // target 60 degrees to one side gives 0.5, a full half-screen drag, and the clamp
            // below keeps the finger within 0 to 1.
            var turn = Vector3.Angle(ahead, to) * Mathf.Sign(Vector3.Dot(Vector3.Cross(ahead, to), up)) / 120;
            Run(FormattableString.Invariant($"move {0.5f + Mathf.Clamp(turn, -0.5f, 0.5f)} 0.5"));
            return until();
        }, 60);
        Run("release");
    }

    static LocalWind[] Winds { get { return UnityEngine.Object.FindObjectsOfType<LocalWind>(); } }

    [Fact]
    public void ThrowFliesAroundThePlanetBoostsSteersAndFliesFartherWithPower()
    {
        // Kept to show the flight went more than 90 degrees around, measured between position
        // vectors from the world origin.
        var spawn = Plane.transform.position;
        Launch(0.6f);
        Run("wait 3");
        Assert.Equal(Plane.transform.position, Core.cam.transform.position);
        Assert.True(Core.cam.cam.transform.localPosition.z < -8);
        Assert.Matches("CurrentDist/Dist: [1-9]", Screen);
        WaitUntil(() => Core.GameOver);
        var first = Core.Score;
        Assert.True(first > 0 && Core.GameTime < 60 && Vector3.Angle(spawn, Plane.transform.position) > 90);
        Run("wait 1.5");
        Assert.Contains("GameOver/Score: " + first, Screen);
        Assert.Contains("CurrentDist/Dist: " + first, Screen);
        Assert.True(Vector3.Distance(Core.cam.cam.transform.position, Core.cam.transform.Find("GameOverPos").position) < 0.5f);
        Collect();

        Run("tap PowerUpgrade");
        Throw(0.6f);
        Assert.True(Core.Score > first);
        Collect();

        // A perfect launch vibrates; a finger held in the glide boosts while the boost time lasts, and its drag steers.
        Launch(0.97f);
        Assert.True(Core.PerfectLaunch);
        // Vibrations is counted by the Handheld stub; only this launch was perfect, so the count
        // is 1.
        Assert.Equal(1, Device.Vibrations);
        // The finger goes down 4 into the glide and drags right of centre; speed is sampled after
        // the touch so the rise below comes from the boost.
        Run("wait 4", "touch 0.5 0.5", "move 0.7 0.5");
        var speed = Plane.body.velocity.magnitude;
        Run("wait 1");
        Assert.True(Plane.Blowing && Plane.body.velocity.magnitude > speed);
        // 1.2 more ends the boost though the finger stays down; x beyond 5 is taken as the
        // sideways drift from the drag.
        Run("wait 1.2");
        Assert.False(Plane.Blowing);
        Assert.True(Mathf.Abs(Plane.transform.position.x) > 5);
        Run("release");
        WaitUntil(() => Core.GameOver);
    }

    class FogProbe : MonoBehaviour
    {
        /// <summary>
        /// Starts true so a probe whose OnPreRender never runs fails the fog check.
        /// </summary>
        public bool fogInRender = true;

        void OnPreRender() { fogInRender = RenderSettings.fog; }
    }

    [Fact]
    public void ShadowFollowsThePlaneEffectFacesTheCameraZonesAreTintedAndTheUiCameraDropsTheFog()
    {
        var probe = GameObject.Find("UI Camera").AddComponent<FogProbe>();
        Launch(0.6f);
        Run("wait 2");
        var toWorld = Core.world.transform.position - Plane.transform.position;
        Assert.True(Vector3.Angle(GameObject.Find("PlaneShadow").transform.forward, toWorld) < 1);
        WaitUntil(() => Core.GameOver);
        Run("wait 2");
        Assert.True(Quaternion.Angle(Plane.transform.Find("BestScoreFx").rotation, Core.cam.cam.transform.rotation) < 0.1f);
        var block = new MaterialPropertyBlock();
        UnityEngine.Object.FindObjectOfType<TargetCollider>().GetComponent<Renderer>().GetPropertyBlock(block);
        Assert.Equal(new Color(1, 0.8f, 0, 0.5f), block.values["_Color"]);
        Assert.True(RenderSettings.fog);
        Assert.False(probe.fogInRender);
    }

    [Fact]
    public void ATargetUnlocksForGoodItsWindLiftsLaterThrowsAndTheBalloonCounts()
    {
        var target = Core.targets.Single(t => t.name == "Target1").transform;
        var cam = Core.cam.cam.transform;
        Launch(0.6f);
        // With a limit of 20, the first unlock; time stands still while the camera sits within 1
        // of the target's TargetCamPos.
        WaitUntil(() => App.GetUnlockedTargetCount() > 0, 20);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Vector3.Distance(cam.position, target.GetComponentInChildren<TargetCamPos>().transform.position) < 1);
        WaitUntil(() => Core.GameOver);
        Assert.Equal(new[] { "Target1" }, App.GetCurrentPlanetData().unlockedTargets);
        Assert.Contains("HUD/Targets: 1", Screen);
        Assert.Contains("\"Target1\"", File.ReadAllText(Path.Combine(folder, "save.json")));
        Collect();

        // The next throw finds a wind column on Target1: it pushes the plane up, rolls it and shrinks.
        var wind = Winds.Single();
        Assert.True(Vector3.Distance(wind.transform.position, target.position) < 0.01f);
        var visual = Plane.GetComponentInChildren<PlaneVisual>().transform.parent;
        Launch(0.6f);
        WaitUntil(() => Quaternion.Angle(visual.localRotation, Quaternion.identity) > 1, 20);
        var altitude = Plane.LastAltitude;
        Run("wait 1");
        Assert.True(Plane.LastAltitude > altitude + 2);
        Assert.True(wind.GetComponent<BoxCollider>().size.y < Assets.WindSize.y);
        Assert.Equal(1, App.GetUnlockedTargetCount());
        WaitUntil(() => Core.GameOver);
        Collect();

        // The player steers into the balloon: it counts and leaves a wind column.
        var balloon = Core.instanceCont.GetComponentInChildren<TargetPos>().transform;
        Launch(0.6f);
        SteerTo(balloon, () => App.GetBalloonsCount() > 0);
        Run("wait 1.5");
        Assert.Contains("HUD/Balloons: 1", Screen);
        Assert.Equal(2, Winds.Length);
    }

    [Fact]
    public void GameOverCountsUpShowsANewBestAndCollectPaysOnce()
    {
        Throw(0.6f);
        var score = Core.Score;
        // The game-over score counts up, so right after the throw it is not shown yet, and after a
        // wait of 1 it is.
        Assert.DoesNotContain("GameOver/Score: " + score, Screen);
        Run("wait 1");
        var screen = Screen;
        foreach (var line in new[] { "GameOver/Score: " + score, "GameOver/Time: " + (long)Core.GameTime, "GameOver/Best: New best!", "Info/Score: " + score, "[button] Collect \"" + score + "\"" })
            Assert.Contains(line, screen);
        Run("tap Collect", "wait 2");
        // Coins are score times scoreToCurrency times the planet's multiplier, truncated; e.g. 157
        // at 0.1 and 2 gives 31.4, paid as 31.
        Assert.Equal((long)(score * Game.Def.scoreToCurrency * App.CurrentPlanetDef.currencyMultiplier), App.GetCurrencies());
        Assert.Contains("[button] Play", Screen);
        Assert.Single(Activity.Calls, "showInters");
        Assert.DoesNotContain("Info/Score", Screen);

        // A shorter throw is no new best.
        Throw(0.02f);
        Assert.True(Core.Score < score);
        Run("wait 1");
        Assert.DoesNotContain("New best!", Screen);
    }

    [Fact]
    public void PlaneWaitsForGoAZeroStrengthCancelsAndALandingOrAZoneFiresOnce()
    {
        // A touch while the planet still loads finds the strength bar at zero.
        Host.Reset();
        Game.Boot(folder);
        var log = Host.Log.Count;
        Run("touch 0.5 0.5");
        Assert.False(Core.Started || Host.Log.Skip(log).Any(l => l.StartsWith("Exception")));
        Run("release", "wait 3");
        Assert.False(Plane.Started);
        Assert.Equal(Core.spawnPoint.position, Plane.transform.position);

        // The player circles over Target1: its zone fires on the first pass only; the landing ends the game once.
        int ends = 0, reached = 0;
        Core.OnGameEnded.AddListener(() => ends++);
        Core.OnReachTarget.AddListener(t => reached++);
        Launch(0.6f);
        SteerTo(Core.targets.Single(t => t.name == "Target1").transform, () => Core.GameOver);
        Run("wait 2");
        Assert.Equal(1, ends);
        Assert.Equal(1, reached);
        // One column, since the zone fired once.
        Assert.Single(Winds);
    }
}
