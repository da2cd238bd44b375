/*
 * Picks one member of the group with equal chance and passes the call on to its Pick, so groups
 * can hold single drops or other groups.
 */
using BelowTheStone.Util;
using BelowTheStone.InventorySystem;
using System;
using UnityEngine;

[Serializable]
public class LootItemDrop_SimpleGroup : IPickableLootItem
{
    [SerializeReference]
    public IPickableLootItem[] lootGroup = new IPickableLootItem[0];
    public ItemStackPrototype Pick()
    {
        // The group needs at least one entry, since an empty array leaves no valid index.
        return lootGroup[UnityEngine.Random.Range(0, lootGroup.Length)].Pick();
    }
}
