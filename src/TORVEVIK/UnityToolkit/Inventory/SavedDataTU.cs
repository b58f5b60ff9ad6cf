using System;

/// <summary>
/// A count of one inventory type. Global namespace: it is named both from files that use only
/// TORVEVIK.UnityToolkit and from files that use only TORVEVIK.UnityToolkit.Inventory. A struct,
/// so a reward taken from a table is a copy.
/// </summary>
[Serializable]
public struct SavedDataTU
{
    public SavedDataTUType type;
    public long count;

    public SavedDataTU(SavedDataTUType type, long count)
    {
        this.type = type;
        this.count = count;
    }
}
