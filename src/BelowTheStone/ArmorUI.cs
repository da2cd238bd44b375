/*
 * Binds the UI slots under two containers to the player's armour and accessory slots at start, in
 * child order. Each frame it refreshes their displays and sums the damage resistance of what they
 * hold into a total label.
 */
using BelowTheStone.InventorySystem;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace BelowTheStone
{
public class ArmorUI : MonoBehaviour
{
    public Transform bodyArmorSlotContainer, accessorySlotsContainer;
    public TMP_Text armorTotalStatLable;
    private void Start()
    {
        int slotIndex = 0;
        // Children without an InventoryUISlot are skipped and do not use up an armour slot index.
        foreach(Transform child in bodyArmorSlotContainer)
        {
            var uiSlot = child.GetComponent<InventoryUISlot>();
            if(uiSlot!=null)
            {
                uiSlot.CurrentSlot = Game.SessionData.PlayerInventory.ArmorInventory.GetSlot(slotIndex);
                bodyArmorSlots.Add(uiSlot);
                slotIndex++;
            }
        }
        foreach(Transform child in accessorySlotsContainer)
        {
            var uiSlot = child.GetComponent<InventoryUISlot>();
            if(uiSlot!=null)
            {
                // accessories follow all ArmorInventory.ARMOR_SLOTS armour slots, however many the UI shows
                uiSlot.CurrentSlot = Game.SessionData.PlayerInventory.ArmorInventory.GetAccessorySlot(accessorySlots.Count);
                accessorySlots.Add(uiSlot);
                slotIndex++;
            }
        }
    }

    private void Update()
    {
        int active = 0;
        foreach(var uiSlot in bodyArmorSlots)
        {
            active += CalculateArmorValueForSlot(uiSlot);
            uiSlot.UpdateItemDisplay();
        }
        foreach(var uiSlot in accessorySlots)
        {
            active += CalculateArmorValueForSlot(uiSlot);
            uiSlot.UpdateItemDisplay();
        }
        // The label text is written only when the total changes.
        if(active!=totalArmorStat)
        {
            armorTotalStatLable.text = active.ToString();
        }
        totalArmorStat = active;
    }

    private int CalculateArmorValueForSlot(InventoryUISlot uiSlot)
    {
        if(uiSlot.CurrentSlot.IsEmpty)
        {
            return 0;
        }
        // Relies on the slot holding a ClothingItem; any other item type would make the cast
        // throw.
        return ((ClothingItem)uiSlot.CurrentSlot.ItemStack.ItemType).DamageResistence;
    }

    private List<InventoryUISlot> bodyArmorSlots = new List<InventoryUISlot>();
    private List<InventoryUISlot> accessorySlots = new List<InventoryUISlot>();
    private int totalArmorStat = 0;
}
}
