/*
 * Describes one loot entry: a single item type with either a fixed stack size or one drawn at
 * random, returned as a new ItemStackPrototype on each Pick.
 */
using System;
using BelowTheStone.InventorySystem;
using BelowTheStone.Util;
using UnityEngine;

[Serializable]
public class LootItemDrop : IPickableLootItem
{
    public enum StackSizeType
    {
        constant,
        range
    }

    public ItemType itemType;
    public StackSizeType stackSizeType;
    public int stackCount = 1;
    public int minStackCount = 1;
    public int maxStackCount = 1;
    public ItemStackPrototype Pick()
    {
        // The +1 makes maxStackCount reachable, because the integer Random.Range leaves out its
        // upper bound. For example, min 2 and max 4 give 2, 3 or 4.
        int pickedStackCount = stackSizeType switch
        {
            StackSizeType.constant => stackCount,
            StackSizeType.range => UnityEngine.Random.Range(minStackCount, maxStackCount + 1),
        };
        ItemStackPrototype itemStack = new ItemStackPrototype
        {
            type = itemType,
            stackSize = pickedStackCount,
        };
        return itemStack;

    }
}
