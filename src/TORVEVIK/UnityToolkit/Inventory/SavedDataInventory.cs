/*
 * Holds currency and level counts as a list of SavedDataTU entries keyed by type, with at most one
 * entry per type as long as only SetCount adds to it. Rewards and costs are both built on GetCount
 * and SetCount, a cost being a negative reward.
 */
using System;
using System.Collections.Generic;

namespace TORVEVIK.UnityToolkit.Inventory
{
    [Serializable]
    public class SavedDataInventory
    {
        public List<SavedDataTU> items = new List<SavedDataTU>();

        public long GetCount(SavedDataTUType type)
        {
            // Only the first entry of a type is read; a missing type counts as 0.
            var i = items.FindIndex(tu => tu.type == type);
            return i < 0 ? 0 : items[i].count;
        }

        public void SetCount(SavedDataTUType type, long count)
        {
            var i = items.FindIndex(tu => tu.type == type);
            if (i < 0)
            {
                items.Add(new SavedDataTU(type, count));
            }
            else
            {
                // The entry is replaced, not changed in place, so its position in the list stays
                // the same.
                items[i] = new SavedDataTU(type, count);
            }
        }

        public void AddReward(SavedDataTUType type, long count)
        {
            SetCount(type, GetCount(type) + count);
        }

        public void AddReward(SavedDataTU reward)
        {
            AddReward(reward.type, reward.count);
        }

        public bool HasCost(SavedDataTU cost)
        {
            // Example: holding 30, a cost of 30 gives true and a cost of 31 gives false.
            return GetCount(cost.type) >= cost.count;
        }

        public void PayCost(SavedDataTU cost)
        {
            // Example: 50 held and a cost of 30 leave 20; with 10 held the count becomes -10, as
            // no check is made here.
            AddReward(cost.type, -cost.count);
        }
    }
}
