/*
 * A weighted loot table asset. On enable it loads each entry's pickable loot and weight into an
 * ArrayPicker, and PickLootItem draws from that picker.
 */
using System;
using System.Collections.Generic;
using BelowTheStone.Util;
using BelowTheStone.InventorySystem;
using UnityEngine;

[CreateAssetMenu(fileName = "New LootTable", menuName = "Item Drops/LootTable", order = 1)]
public class LootTable : ScriptableObject
{
    private enum RollType
    {
        constant,
        range
    }

    [SerializeField] private RollType rollType;
    [SerializeField] private int rolls = 1;
    [SerializeField] private List<LootEntry> entries;

    [Serializable]
    private class LootEntry
    {
        public float weight;
        /// <summary>
        /// SerializeReference lets this field hold any IPickableLootItem, such as a single drop or
        /// a group. New entries default to a single LootItemDrop.
        /// </summary>
        [SerializeReference]
        public IPickableLootItem pickableLoot = new LootItemDrop();
    }

    private ArrayPicker<ItemStackPrototype> generatedArrayPicker;
    private void OnEnable()
    {
        // The picker is rebuilt from scratch each time the asset is enabled, so it matches the
        // entries as serialized at that moment. PickLootItem depends on this having run.
        generatedArrayPicker = new ArrayPicker<ItemStackPrototype>();
        foreach(LootEntry entry in entries)
        {
            generatedArrayPicker.AddItem(entry.pickableLoot, entry.weight);
        }
    }

    public ItemStackPrototype PickLootItem()
    {
        return generatedArrayPicker.Pick();
    }
}
