using System;
using System.Collections.Generic;
using TORVEVIK.UnityToolkit.Inventory;
using UnityEngine;

[Serializable]
public class SavedData
{
    public SavedDataInventory inventory = new SavedDataInventory();
    public List<SavedPlanetData> planetsData = new List<SavedPlanetData>();
    public int currentFreeUpgradeIdx;
    public string currentPlaneFolding;
    public string currentPlaneTexture;
    /// <summary>
    /// Player level when the rate popup was last shown; -1 never asked, -2 accepted.
    /// </summary>
    public long rateAskedLevel;
    /// <summary>
    /// UTC ticks when the app was last left (IdleController); 0 when not counted yet.
    /// </summary>
    public long lastLeaveTime;

    /// <summary>
    /// The old save's unlocked targets, from before planets: AppController.MigrateOldData moves them.
    /// </summary>
    [SerializeField]
    private List<string> unlockedTargets = new List<string>();

    public List<string> GetOldUnlockedTarget()
    {
        return unlockedTargets ?? new List<string>();
    }

    public void ClearOldUnlockedTargets()
    {
        // A new list, since the migrated planet keeps the old one.
        unlockedTargets = new List<string>();
    }
}

[Serializable]
public class SavedPlanetData
{
    public string planetId;
    public long level;
    public long baloonCount;
    public long bestDistance;
    public List<string> unlockedTargets = new List<string>();
    public bool seen;
    public bool newPopupSeen;
}
