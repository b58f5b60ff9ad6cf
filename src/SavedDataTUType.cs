/*
 * Lists the inventory kinds counted by SavedDataTU; every value is explicit, so keep each number
 * fixed when members are added or reordered.
 */
using System;

/// <summary>
/// Inventory Types
/// </summary>
[Serializable]
public enum SavedDataTUType
{
    NONE = 99999,

    CURRENCY = 0,

    SKIN = 1,

    NO_AD = 2,//广告

    OLD_BEST_SCORE_DEFAULT = 10,

    OLD_PLAYER_LEVEL = 11,

    POWER_LEVEL = 100,

    LIFT_LEVEL = 101,

    BLOW_LEVEL = 102,

    IDLE_LEVEL = 103,

    OLD_BALLOONS_COUNT = 110
}
