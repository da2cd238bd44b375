/*
 * Installs a swap condition on the sibling InventoryUISlotInteraction that returns true for an
 * empty cursor or for clothing matching the configured body part.
 */
using BelowTheStone.InventorySystem;
using UnityEngine;

namespace BelowTheStone
{
public class ArmorUISlotModifier : MonoBehaviour
{
    [SerializeField] ClothingBodyPart armorType;

    private void Awake()
    {
        GetComponent<InventoryUISlotInteraction>().PreventSwappingCondition = ItemSwapCondition;
    }

    private bool ItemSwapCondition(ItemStack cursorItem)
    {
        return cursorItem.Empty || (cursorItem.ItemType is ClothingItem && ((ClothingItem)cursorItem.ItemType).BodyPart == armorType);
    }
}
}
