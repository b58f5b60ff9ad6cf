/*
 * Serializable unlock rule made of a condition type, a threshold value and a planet name.
 */
using System;

[Serializable]
public struct UnlockCondition
{
    public UnlockConditionType type;
    public float value;
    public string planetId;
}
