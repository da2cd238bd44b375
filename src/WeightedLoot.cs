/*
 * Rolls a list of items from groups. Each group makes amount independent tries, and each
 * successful try adds a uniformly picked item from that group. When allowEmptyLoot is off and
 * every roll failed, one item from the first group that has items is added regardless of chance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WeightedLoot : ICopyable<WeightedLoot>
{
    [System.Serializable]
    public class LootGroup : ICopyable<LootGroup>
    {
        public ItemType[] items = new ItemType[0];
        public float chance = 1f;
        public int amount = 1;

        public bool HasValidItems => items != null && items.Length != 0;

        public ItemType RandomPickItem()
        {
            return (items[Random.Range(0, items.Length)]);
        }

        public ICopyable Copy()
        {
            // MemberwiseClone is shallow, so the copy shares the items array with the original.
            return (LootGroup)this.MemberwiseClone();
        }
    }

    [SerializeField]
    private LootGroup[] groups = new LootGroup[0];
    [SerializeField]
    private bool allowEmptyLoot = true;

    public bool NoLoot => groups.Length == 0;

    public List<ItemType> GetLoot()
    {
        List<ItemType> loot = new List<ItemType>();

        foreach (LootGroup group in groups)
        {
            if (group.HasValidItems)
            {
                for (int i = 0; i < group.amount; i++)
                {
                    // A chance of 1 or more skips the random draw. With chance 0.25 and amount 4,
                    // the group yields 0 to 4 items, one on average.
                    if (group.chance >= 1f || Random.value <= group.chance)
                    {
                        loot.Add(group.RandomPickItem());
                    }
                }
            }

        }

        if (!allowEmptyLoot && loot.Count == 0)
        {
            foreach (LootGroup group in groups)
            {
                if (group.HasValidItems)
                {
                    ItemType chosenItem = group.RandomPickItem();
                    loot.Add(chosenItem);

                    break;
                }
            }
        }

        return loot;
    }

    public ICopyable Copy()
    {
        return new WeightedLoot()
        {
            groups = BtsUtil.ArrayCopy(groups),
            allowEmptyLoot = allowEmptyLoot
        };
    }
}
