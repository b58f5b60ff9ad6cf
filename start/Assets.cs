// The host's part (the Unity scene built in code): the assets' data (CoreGameDef tables, planets, skins, rating, texts) and the planet scenes.
using System.Collections.Generic;
using StandIn;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Localization;
using UnityEngine;

/// <summary>
/// Builds the game's data in code: CoreGame gives the CoreGameDef that Game.Boot keeps, and
/// BuildPlanet lays out one planet scene from points that Around measures from the world origin.
/// </summary>
public static class Assets
{
    // Flight values and the planets' physics setup.
    public const float GroundHeight = 50, SpawnHeight = 1, PlaneRadius = 0.5f, PlaneMass = 1, PlaneDrag = 0.25f;
    // Targets on the ground, in pairs: degrees along a straight throw from the start and to its right. A level-0 throw
    // passes the first in its glide, under the zone's top; power and lift level 2 reach the second; the third takes a steer.
    static readonly float[] TargetAngles = { 90, 0, 240, 0, 150, 20 };
    public static readonly Vector3 TargetZoneSize = new Vector3(12, 15, 12), WindSize = new Vector3(10, 30, 10);
    public const float WindForce = 20, BalloonMinAltitude = 3, BalloonMaxAltitude = 8;

    static void Flight(CoreGameDef d)
    {
        // With a ground radius of 50, Plane's altitude is the distance from the centre minus 50,
        // so the start at Around(0, SpawnHeight) is 51 from the centre and at altitude 1.
        d.groundHeight = GroundHeight;
        d.groundLiftRatio = 1.5f;
        d.maxLiftAltitude = 30;
        // Altitude lift in Plane.FixedUpdate is 1.5 g times this curve at altitude / 30. That
        // gives 1.5 g at the ground, g at 10 m and none from 30 m up, so during the powered phase
        // this lift alone would level the plane near 10 m.
        d.lifAltitudeCurve = AnimationCurve.Linear(0, 1, 1, 0);
        d.minFallLiftRatio = 0;
        // Fall lift is g times a ratio lerped from 0 to 2 over falling speeds of 0 to 3 m/s. At
        // 1.5 m/s it cancels gravity, so a glide sinks at about that speed, and since Lerp clamps,
        // any faster fall gets 2 g.
        d.maxFallLiftRatio = 2;
        d.liftMaxFallingSpeed = 3;
        // Forward push is 2 × (1 + 0.02 × altitude), which is 2.4 at 10 m. Under 3 m, half of it
        // also pushes down, about 1 at 1 m, and that ends the glide.
        d.constantForwardForce = 2;
        d.forwardGrowAltitudeRatio = 0.02f;
        d.forwardDownRatio = 0.5f;
        d.forwardDownMaxAltitude = 3;
        // Added to the forward push while Blowing, and given as an impulse along the heading by
        // Plane.Blow.
        d.blowForce = 5;
        // Plane.Rotate maps a drag value of 0 to 1 on each axis onto these degrees per second,
        // with 0.5 giving 0. A full right drag turns the velocity 60° a second and banks the
        // visual 30°.
        d.blowMinAngleX = -30;
        d.blowMaxAngleX = 30;
        d.blowMinAngleY = -60;
        d.blowMaxAngleY = 60;
        d.blowMinVisualAngleY = -30;
        d.blowMaxVisualAngleY = 30;
        // Each power level sets the launch impulse, which Plane.Go scales by the force ratio, and
        // the push along the heading during the powered phase. Level 0 at ratio 1 throws with 20
        // and then pushes with 3.
        d.powerLevels = new List<PowerLevelDef> { Power(20, 3), Power(24, 3.5f), Power(28, 4), Power(32, 4.5f), Power(36, 5) };
        d.postStartForceAdd = 4;
        d.postForwardForceAdd = 0.5f;
        // A lift level's duration is how many seconds of flight Plane.FixedUpdate applies the
        // altitude lift and the power push for; level 0 gives 2 s.
        d.liftLevels = new List<LiftLevelDef> { Lift(2), Lift(2.5f), Lift(3), Lift(3.5f), Lift(4) };
        d.postForwardForceDuration = 0.5f;
        d.blowLevels = new List<BlowLevelDef> { new BlowLevelDef { blowTime = 2 }, new BlowLevelDef { blowTime = 2.5f }, new BlowLevelDef { blowTime = 3 } };
        // A level-0 throw flies 100 to 156 m (score 1 a metre), 156 to 191 m with the first target's wind: several levels.
        d.distLevels = new List<float> { 100, 130, 160, 200 };
        d.postDistInc = 50;
    }

    static PowerLevelDef Power(float start, float forward)
    {
        return new PowerLevelDef { startForce = start, forwardForce = forward };
    }

    static LiftLevelDef Lift(float duration)
    {
        return new LiftLevelDef { forwardForceDuration = duration };
    }

    /// <summary>
    /// Each count becomes one CURRENCY reward, in the same order.
    /// </summary>
    static List<SavedDataTU> Coins(params long[] counts)
    {
        return new List<long>(counts).ConvertAll(c => new SavedDataTU(SavedDataTUType.CURRENCY, c));
    }

    static UnlockCondition Cond(UnlockConditionType type, float value, string planet)
    {
        return new UnlockCondition { type = type, value = value, planetId = planet };
    }

    /// <summary>
    /// Planet, Fold and Tex pass one string that names both the def and the assets made for it.
    /// </summary>
    static T Named<T>(string name) where T : ScriptableObject
    {
        var so = ScriptableObject.CreateInstance<T>();
        so.name = name;
        return so;
    }

    /// <summary>
    /// The scene name built here is the one Game.Boot registers with BuildPlanet, so a planet's
    /// scene gets the layout of its index in CoreGame's list.
    /// </summary>
    static PlanetDef Planet(string name, UnlockCondition unlock, float multiplier, bool popup)
    {
        var p = Named<PlanetDef>(name);
        p.scene = "Planet_" + name;
        p.unlockCondition = unlock;
        p.dudeSkin = Named<DudeSkinDef>(name + "Dude");
        p.dudeSkin.texture = new Texture { name = name + "Dude" };
        p.currencyMultiplier = multiplier;
        p.icon = new Sprite { name = name };
        p.smallIcon = new Sprite { name = name + "Small" };
        p.showNewPopup = popup;
        return p;
    }

    /// <summary>
    /// The prefab's MeshRenderer is also handed to the PlaneVisual's renderers field.
    /// Plane.SetFoldSkin instantiates this prefab under its visual parent, and SetTextureSkin then
    /// calls SetMaterial on that instance.
    /// </summary>
    static PlaneFoldDef Fold(string name, UnlockCondition unlock)
    {
        var f = Named<PlaneFoldDef>(name);
        var g = Host.Prefab(name);
        var r = g.AddComponent<MeshRenderer>();
        f.prefab = g.AddComponent<PlaneVisual>();
        MainScene.Set(f.prefab, "renderers", new Renderer[] { r });
        f.thumbnail = new Sprite { name = name };
        f.unlockCondition = unlock;
        return f;
    }

    static PlaneTextureDef Tex(string name, UnlockCondition unlock)
    {
        var t = Named<PlaneTextureDef>(name);
        t.material = new Material { name = name };
        t.thumbnail = new Sprite { name = name };
        t.unlockCondition = unlock;
        return t;
    }

    public static CoreGameDef CoreGame()
    {
        var d = Named<CoreGameDef>("CoreDef");
        d.distanceToScore = 1;
        d.scoreToCurrency = 1;
        d.noAdProductId = "noads";
        d.askRateMinLevel = 2;
        d.askRateAgainDeltaLevel = 3;
        // Plane.Go pitches the throw up from the launch direction by this many degrees.
        d.xLaunchAngle = 20;
        d.yLaunchAngleMax = 30;
        d.launchForceMoveDuration = 1;
        d.launchForceRatioMin = 0.5f;
        d.launchForceRatioMax = 1;
        d.perfectLaunchMinRatio = 0.95f;
        d.perfectLaunchOverrideRatio = 1.1f;
        Flight(d);
        // Under IdleController's rule, a rate of 1 a minute with these bounds gives nothing for 30
        // s away, 10 coins for 10 min, and 120 for 5 h, since the time is capped at 7200 s.
        d.idleLevels = new List<IdleLevelDef> { new IdleLevelDef { rewardsPerMinute = 1 }, new IdleLevelDef { rewardsPerMinute = 2 }, new IdleLevelDef { rewardsPerMinute = 4 } };
        d.postRewardPerMinMult = 1.5f;
        d.minIdleDurationSeconds = 60;
        d.maxIdleDurationSeconds = 7200;
        d.costsLevels = Coins(20, 50, 100);
        d.postCostQtyInc = 100;
        d.rewardLevels = Coins(50, 100, 150);
        d.postRewardInc = 50;
        const string earth = "Earth";
        // Game.Boot registers these scenes in list order, so Earth builds as planet 0, Moon as 1
        // and Mars as 2.
        d.planets = new List<PlanetDef>
        {
            Planet(earth, Cond(UnlockConditionType.UNLOCKED, 0, earth), 1, false),
            Planet("Moon", Cond(UnlockConditionType.MIN_LEVEL, 1, earth), 2, true),
            Planet("Mars", Cond(UnlockConditionType.MIN_TARGETS, 1, "Moon"), 3, true),
        };
        d.planeFoldings = new List<PlaneFoldDef>
        {
            Fold("Classic", Cond(UnlockConditionType.UNLOCKED, 0, earth)),
            Fold("Dart", Cond(UnlockConditionType.MIN_LEVEL, 1, earth)),
            Fold("Glider", Cond(UnlockConditionType.MIN_LEVEL, 2, earth)),
        };
        d.planeTextures = new List<PlaneTextureDef>
        {
            Tex("White", Cond(UnlockConditionType.UNLOCKED, 0, earth)),
            Tex("Blue", Cond(UnlockConditionType.MIN_LEVEL, 1, earth)),
            Tex("Red", Cond(UnlockConditionType.MIN_LEVEL, 2, earth)),
        };
        // The defaults are the entries whose condition is UNLOCKED.
        d.defaultFoldSkin = d.planeFoldings[0];
        d.defaultTexture = d.planeTextures[0];
        d.freeRvRotation = new List<SavedDataTUType> { SavedDataTUType.POWER_LEVEL, SavedDataTUType.LIFT_LEVEL, SavedDataTUType.BLOW_LEVEL, SavedDataTUType.IDLE_LEVEL };
        d.minFreeRVLevelIdx = 1;
        return d;
    }

    public static RatingConf Rating()
    {
        var r = Named<RatingConf>("RatingConf");
        // Only Android gets a rating platform entry.
        r.platformsConf.Add(new RatingPlatformConf { platform = RuntimePlatform.Android, ratingUrl = "https://play.google.com/store/apps/details?id=com.example.paperplane" });
        return r;
    }

    public static List<LocalizedText> Texts()
    {
        return new List<LocalizedText>
        {
            new LocalizedText { key = "idle_rewards", text = "Offline earnings" },
            new LocalizedText { key = "game_rewards", text = "Coins won" },
        };
    }

    // A point at that height above the ground, that many degrees along the flight path (the start's forward) and to its right.
    public static Vector3 Around(float degrees, float height, float right = 0)
    {
        // Worked examples: Around(0, 1) is (0, 51, 0), the top; Around(90, 0) is (0, 0, 50), a
        // quarter round towards +z; Around(150, 0, 20) is about (17.1, -40.7, 23.5), 20° over
        // towards +x.
        float a = degrees * Mathf.Deg2Rad, b = right * Mathf.Deg2Rad;
        return new Vector3(Mathf.Sin(b), Mathf.Cos(b) * Mathf.Cos(a), Mathf.Cos(b) * Mathf.Sin(a)) * (GroundHeight + height);
    }

    // A planet scene: its start and its targets, each with the camera spot that shows it unlocked.
    public static void BuildPlanet(int planet)
    {
        // One metre up, which Plane.Reset reads as its first LastAltitude when the World sits at
        // the origin.
        new GameObject("StartPos").AddComponent<StartPos>().transform.position = Around(0, SpawnHeight);
        // Odd planets leave out the last target pair, so 3 - planet % 2 gives Earth 3 targets,
        // Moon 2 and Mars 3.
        for (int i = 0; i < TargetAngles.Length / 2 - planet % 2; i++)
        {
            var t = new GameObject("Target" + (i + 1)).AddComponent<TargetPos>().transform;
            t.position = Around(TargetAngles[2 * i], 0, TargetAngles[2 * i + 1]);
            // Up points away from the centre, so each target stands upright on the ground and its
            // camera spot sits above it.
            t.up = t.position;
            CamSpot(t);
        }
    }

    public static void CamSpot(Transform target)
    {
        var c = new GameObject("CamPos").AddComponent<TargetCamPos>().transform;
        // With worldPositionStays false, the local values below stay relative to the target,
        // whatever its orientation.
        c.SetParent(target, false);
        c.localPosition = new Vector3(0, 20, 0);
        // A 90° pitch turns the camera's forward onto the target's down, so it looks straight at
        // the target from 20 m above.
        c.localRotation = Quaternion.Euler(90, 0, 0);
    }

    public static BoxCollider Zone(GameObject g, Vector3 size)
    {
        var b = g.AddComponent<BoxCollider>();
        b.isTrigger = true;
        b.size = size;
        // The centre is raised half the height, so the box stands on the object's origin and
        // reaches size.y along its up instead of reaching half below the ground.
        b.center = new Vector3(0, size.y / 2, 0);
        return b;
    }
}
