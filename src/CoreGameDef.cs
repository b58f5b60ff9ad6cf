using System;
using System.Collections.Generic;
using UnityEngine;
using TORVEVIK.UnityToolkit.Inventory;


[CreateAssetMenu(fileName = "CoreDef", menuName = "PaperPlane/New Core Game Def")]
public class CoreGameDef : ScriptableObject
{
    // Gravity

    static public readonly float gravity = 9.81f;



    // Levels variable

     public List<PlanetDef> planets;

    // Scoring
    [Header("Scoring")]
    public float distanceToScore;
    public float scoreToCurrency;

    // IAP
    [Header("IAP")]
    public string noAdProductId;

    // Rate
    [Header("Rate")]
    public int askRateMinLevel;
    public int askRateAgainDeltaLevel;

    // Launch levels 
    // There value doesn't acumulate when upgrading and are instead total values, more intuitive for balancing
    [Header("Launch")]
    public float xLaunchAngle;
    public float yLaunchAngleMax;
    public float launchForceMoveDuration;
    public float launchForceRatioMin;
    public float launchForceRatioMax;
    public float perfectLaunchMinRatio;
    public float perfectLaunchOverrideRatio;
    
    // 3 phase or normal gameplay
    // when falling, there is no aerodynamic simulation, so those attributes are not useful.

    [Header("Beahviour")]
    public float blowForce;
    public float blowMinAngleX;
    public float blowMaxAngleX;
    public float blowMinAngleY;
    public float blowMaxAngleY;
    public float blowMinVisualAngleY;
    public float blowMaxVisualAngleY;

    // 1. Altitude lift: using a fixed ground height and equation to reach an hiher altitude
    [Header("Altitude lift")]
    public float groundHeight;
    public float groundLiftRatio;
    public float maxLiftAltitude;
    public AnimationCurve lifAltitudeCurve;

    // 2. Falling : simulating free fall with a frictional force
    [Header("Falling lift")]
    public float minFallLiftRatio;
    public float maxFallLiftRatio;
    public float liftMaxFallingSpeed;

    // 3. Forward: Here we cheat with constant forward and downwards horizontal velocity to simulate more
    [Header("Forward")]
    public float constantForwardForce;
    public float forwardGrowAltitudeRatio;
    public float forwardDownRatio;
    public float forwardDownMaxAltitude;

    // Power Level: main level increased with currency
    [Header("Power levels")]
    public List<PowerLevelDef> powerLevels;
    public float postStartForceAdd;
    public float postForwardForceAdd;

    // Cone Level: cone size is on the fast start data, and it give extra time with forward force after using it
    [Header("Lift levels")]
    public List<LiftLevelDef> liftLevels;
    public float postForwardForceDuration;

    // Blow Level: blow is used at the end of the fly, each blow gives impulsion
    //Currently no difference between levels
    [HideInInspector]
    public List<BlowLevelDef> blowLevels;


    // Idle levels
    [Header("Idle levels")]
    public List<IdleLevelDef> idleLevels;
    public float postRewardPerMinMult;
    public double minIdleDurationSeconds;
    public double maxIdleDurationSeconds;

    // Cost
    [Header("Cost levels")]
    public List<SavedDataTU> costsLevels;
    public int postCostQtyInc;


    // Player level
    [Header("Player Levels")]
    public List<float> distLevels;
    public float postDistInc;
    public List<SavedDataTU> rewardLevels;
    public int postRewardInc;

    [Header("Skins")]
    public List<PlaneFoldDef> planeFoldings;
    public List<PlaneTextureDef> planeTextures;
    public PlaneFoldDef defaultFoldSkin;
    public PlaneTextureDef defaultTexture;

    // Level group are used to determine all levels type to be free with RV
    public List<SavedDataTUType> freeRvRotation;

    [Header("Free Upgrades with RV")]
    public int minFreeRVLevelIdx = 1;

    /// <summary>
    /// Returns the table row when the level is inside the list, else builds a row from the last
    /// one. The list must not be empty, or indexing the last row throws.
    /// </summary>
    public T GetLevel<T>(List<T> list, long level, Func<T,long,T> postLevelGenerator)

    {
        if (level < list.Count)
        {
            return list[(int) level];
        }

        int lastRefLvlId = list.Count - 1;
        var lastLvl = list[lastRefLvlId];
        // case out of bound, generate a new level from the last one
        var deltaLevel = level - lastRefLvlId;
        return postLevelGenerator(lastLvl, deltaLevel);

    }

    /// <summary>
    /// Unknown types give null, so callers casting the result must handle that.
    /// </summary>
    public UpgradableBase GetLevel(SavedDataTUType type, long level)
    {
        if (type == SavedDataTUType.POWER_LEVEL)
        {
            return GetLevel(powerLevels,level,GetPostPowerLevel);
        }

        if (type == SavedDataTUType.LIFT_LEVEL)
        {
            return GetLevel(liftLevels,level,GetPostLiftLevel);
        }

        if (type == SavedDataTUType.BLOW_LEVEL)
        {
            return GetLevel(blowLevels,level,GetPostBlowLevel);
        }

        if (type == SavedDataTUType.IDLE_LEVEL)
        {
            return GetLevel(idleLevels,level,GetPostIdleLevel);
        }

        return null;
    }

    private PowerLevelDef GetPostPowerLevel(PowerLevelDef lastLevel, long deltaLevel)
    {
        var powerDef = new PowerLevelDef();

        // Linear growth past the table, e.g. last startForce 10, postStartForceAdd 2, delta 3
        // gives 16.
        powerDef.startForce = lastLevel.startForce + deltaLevel * postStartForceAdd;
        powerDef.forwardForce = lastLevel.forwardForce + deltaLevel * postForwardForceAdd;

        return powerDef;
    }

    private LiftLevelDef GetPostLiftLevel(LiftLevelDef lastLevel, long deltaLevel)
    {
        var liftDef = new LiftLevelDef();

        liftDef.forwardForceDuration = lastLevel.forwardForceDuration+ deltaLevel * postForwardForceDuration;

        return liftDef;
    }



    /// <summary>
    /// Every level past the table reuses the same last blow row instance, not a copy.
    /// </summary>
    private BlowLevelDef GetPostBlowLevel(BlowLevelDef lastLevel, long deltaLevel)
    {        
        return lastLevel;
    }

    private IdleLevelDef GetPostIdleLevel(IdleLevelDef lastLevel, long deltaLevel)
    {
        var idleLevel = new IdleLevelDef();

        // Geometric growth, e.g. 100 per minute, mult 1.5, delta 2 gives 225.
        var mult = Mathf.Pow(postRewardPerMinMult,deltaLevel);
        idleLevel.rewardsPerMinute = lastLevel.rewardsPerMinute * mult;
        return idleLevel;
    }

    #region Pricing

    public SavedDataTU GetLevelCost(long level)
    {
       return GetLevel(costsLevels, level, GetPostCostLevel);

    }

    /// <summary>
    /// Cost keeps the last row's currency type and only its count grows linearly by postCostQtyInc
    /// per level.
    /// </summary>
    public SavedDataTU GetPostCostLevel(SavedDataTU lastLevel, long deltaLevel)
    {
        return new SavedDataTU(lastLevel.type, lastLevel.count + deltaLevel * postCostQtyInc);
    }

    #endregion

    #region PLayer 


    public float GetPostDistLevel(float lastLevel, long deltaLevel)
    {
        return lastLevel + deltaLevel * postDistInc;
    }

    public float GetDistLevel(long level)
    {
        return GetLevel(distLevels, level, GetPostDistLevel);
    }

    public SavedDataTU GetLevelReward(long level)
    {
       return GetLevel(rewardLevels, level, GetPostRewardLevel);

    }

    /// <summary>
    /// Same linear rule as cost, using postRewardInc.
    /// </summary>
    public SavedDataTU GetPostRewardLevel(SavedDataTU lastLevel, long deltaLevel)
    {
        return new SavedDataTU(lastLevel.type, lastLevel.count + deltaLevel * postRewardInc);
    }

    #endregion
}

[Serializable]
public class PowerLevelDef : UpgradableBase
{
    public float startForce;
    public float forwardForce;
}

[Serializable]
public class LiftLevelDef : UpgradableBase
{

    /// <summary>
    /// Default of -1 holds only when the row is not set in the inspector.
    /// </summary>
    public float forwardForceDuration = -1;
    
}

[Serializable]
public class BlowLevelDef : UpgradableBase
{
    public float blowTime;
}


[Serializable]
public class IdleLevelDef : UpgradableBase
{
    public float rewardsPerMinute;
}
