/*
 * Serializable base class that declares no members of its own.
 */
using System;

namespace TORVEVIK.UnityToolkit.Inventory
{
    [Serializable]
    public class UpgradableBase
    {
    }
}
