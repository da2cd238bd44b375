/*
 * Defines the equipment inventory: a fixed block of five armour slots indexed by ClothingBodyPart,
 * followed by a configurable number of accessory slots (two by default). Armour lookups cast the
 * body part straight to a slot index. Accessory index 0 maps to slot 5, so with the defaults the
 * inventory has seven slots.
 */
using BelowTheStone.UI;
using UnityEngine;
using Tommy;
using UnityEngine.UI;
using BelowTheStone.Databases;

namespace BelowTheStone.InventorySystem
{
    public class ArmorInventory : Inventory
    {
        private int accessorySlotCount;

        public const int ARMOR_SLOTS = 5;
        public ArmorInventory(int accessorySlots = 2) : base(ARMOR_SLOTS + accessorySlots)
        {
            accessorySlotCount = accessorySlots;
        }

        public int AccessorySlotCount => accessorySlotCount;

        public ItemStack GetArmorItem(ClothingBodyPart bodyPartIndex)
        {
            return GetStack((int)bodyPartIndex);
        }

        public InventorySlot GetArmorSlot(ClothingBodyPart bodyPartIndex)
        {
            return GetSlot((int)bodyPartIndex);
        }

        public InventorySlot GetAccessorySlot(int index)
        {
            return GetSlot(index + ARMOR_SLOTS);
        }
    }
}
