// Shows the stack of the inventory slot it is bound to: the item image and the stack size.
using BelowTheStone;
using BelowTheStone.InventorySystem;
using UnityEngine;

public class InventoryUISlot : MonoBehaviour
{
    [SerializeField]
    private ItemSlotUIVisuals slotVisuals;
    [SerializeField]
    private Transform itemTransform;

    public InventorySlot currentSlot;

    public InventorySlot CurrentSlot
    {
        get
        {
            return currentSlot;
        }
        set
        {
            currentSlot = value;
            UpdateItemDisplay();
        }
    }

    public Transform ItemTransform => itemTransform;

    public void UpdateItemDisplay()
    {
        bool slotOccupied = currentSlot != null && !currentSlot.IsEmpty;
        slotVisuals.SetItemVisible(slotOccupied);
        if (slotOccupied)
        {
            slotVisuals.SetItemTypeImage(currentSlot.ItemStack.ItemType);
            slotVisuals.SetSizeText(currentSlot.ItemStack.StackSize);
        }
    }
}
