/*
 * Tracks the current upgrade level for each upgradable type: LevelHandler.Assign reads the owned
 * count for a type from the inventory as the level index, offsets it by a planet delta and asks
 * CoreGameDef for the matching definition, which extrapolates past the authored list.
 * LevelsHandler owns one handler per type and maps a type to its handler, or null for other types.
 * levelDef stays null until Assign runs.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit.Inventory;

public abstract class BaseLevelHandler
{
    public int levelIdx;
    public SavedDataTUType type;

    public abstract UpgradableBase BaseDef();
}

public class LevelHandler<LevelDefType> : BaseLevelHandler where  LevelDefType : UpgradableBase
{
    public LevelDefType levelDef;

    public override UpgradableBase BaseDef() => levelDef;

    public void Assign(CoreGameDef coreDef, SavedDataInventory inventory, SavedDataTUType type, int planetDelta)
    {
        this.type = type;
        levelIdx = (int)inventory.GetCount(type);
        // The offset index is clamped at zero, so level 2 with planetDelta -5 reads level 0; the
        // as-cast gives null when the definition is not a LevelDefType.
        levelDef = coreDef.GetLevel(type,Mathf.Max(0,levelIdx + planetDelta)) as LevelDefType;
    }
}

public class LevelsHandler
{
    public LevelHandler<PowerLevelDef> PowerLevel { get; private set; }

    public LevelHandler<LiftLevelDef> LiftLevel { get; private set; }

    public LevelHandler<BlowLevelDef> BlowLevel { get; private set; }

    public LevelHandler<IdleLevelDef> IdleLevel { get; private set; }

    public LevelsHandler()
    {
        PowerLevel = new LevelHandler<PowerLevelDef>();
        LiftLevel = new LevelHandler<LiftLevelDef>();
        BlowLevel = new LevelHandler<BlowLevelDef>();
        IdleLevel = new LevelHandler<IdleLevelDef>();
    }

    public BaseLevelHandler GetLevel(SavedDataTUType type)
    {
        if (type == SavedDataTUType.POWER_LEVEL)
        {
            return PowerLevel;
        }

        if (type == SavedDataTUType.LIFT_LEVEL)
        {
            return LiftLevel;
        }

        if (type == SavedDataTUType.BLOW_LEVEL)
        {
            return BlowLevel;
        }

        if (type == SavedDataTUType.IDLE_LEVEL)
        {
            return IdleLevel;
        }

        return null;
    }
}
