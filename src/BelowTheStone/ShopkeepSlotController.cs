/*
 * Makes a shop slot clickable. A click clears the selected flag on the previous slot, then stores
 * this slot and its item type in ShopkeepUI's shared static selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelowTheStone
{
    public class ShopkeepSlotController : MonoBehaviour, IPointerClickHandler
    {
        ShopkeepUISlot slot;

        void Awake()
        {
            slot = GetComponent<ShopkeepUISlot>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (ShopkeepUI.selectedSlot != null)
            {
                // unset the previous selection
                ShopkeepUI.selectedSlot.SetSelected(false);
            }

            ShopkeepUI.selectedSlot = slot;
            slot.SetSelected(true);
            ShopkeepUI.selectedItem = slot.currentItem.itemType;
        }
    }
}
