/*
 * Connects the player's collider and input to the session's player inventory. While the player
 * touches a pickable dropped item, it raises the pickup event and moves the items into the main
 * inventory, first topping up matching stacks, then using one empty slot. On unpaused frames with
 * no kingdom UI open and the mouse inside the window, scrolling and number keys change the hotbar
 * selection.
 */
using BelowTheStone.InventorySystem;
using System;
using UnityEngine;

namespace BelowTheStone
{
    public class PlayerInventoryScript : MonoBehaviour
    {
        private ItemPickupIndicatorController itemPickupIndicator;
        public PlayerInventory PlayerInventory { get => Game.SessionData.PlayerInventory; }

        private void Awake()
        {
            // Looked up once by scene object name; a found object lacking the controller only logs
            // an error.
            itemPickupIndicator = GameObject.Find("Item Pickup Indicator").GetComponent<ItemPickupIndicatorController>();
            if (itemPickupIndicator == null)
            {
                Debug.LogError("could not find Item Pickup Indicator GameObject");
            }
        }

        private void Update()
        {
            if (Game.Paused) return;

            if (KingdomUIManager.UiOpen) return;

            if (Input.mousePosition.x >= 0 && Input.mousePosition.y >= 0 && Input.mousePosition.x <= Screen.width - 1 && Input.mousePosition.y <= Screen.height - 1)
            {
                HandleHotbarSelection();
            }
        }

        private void OnTriggerStay2D(Collider2D collider)
        {
            // Searching the collider's root means touching any child collider of a drop still
            // finds it.
            ItemDropEntity itemEntity = collider.transform.root.GetComponent<ItemDropEntity>();

            if (itemEntity != null)
            {
                if (itemEntity.CanPickup)
                {
                    // The event fires before the pickup attempt, so it fires even when nothing
                    // fits.
                    GameEvents.OnItemPickedUpByPlayer.Invoke(itemEntity);
                    PickupItemStack(itemEntity);
                }
            }
        }

        /// <summary>
        /// Tries to pick up the given stack, and returns whether it could be stored
        /// </summary>
        private bool PickupItemStack(ItemDropEntity itemDrop)
        {
            if (itemDrop.ItemStack.Empty) return true;

            Inventory inventory = PlayerInventory.MainInventory;
            // Found before merging, but used only for what remains after matching stacks are
            // topped up.
            InventorySlot emptySlot = inventory.FindFirstEmpty();
            ItemStack oldStack = itemDrop.ItemStack;

            // Collection mission items are taken from the drop in full and put in no slot.
            if (oldStack.Item.Type.CollectionMissionItem)
            {
                itemDrop.TakeSomeItems(gameObject, oldStack.StackSize);
                return true;
            }

            foreach (InventoryElement element in inventory)
            {
                ItemStack inventoryStack = element.slot.ItemStack;
                if (!element.slot.IsEmpty && oldStack.IsSameTypeAs(inventoryStack) && inventoryStack.EmptySpace > 0)
                {
                    // Takes at most this stack's free room. Example: 3 free spaces and a drop of
                    // 10 takes 3, leaving 7 for later stacks or the empty slot.
                    ItemStack result = itemDrop.TakeSomeItems(gameObject, inventoryStack.EmptySpace);

                    itemPickupIndicator.CreateIndicator(result);
                    ItemStack.Transfer(result, inventoryStack);

                    if (oldStack.Empty)
                    {
                        return true;
                    }
                }
            }

            if (emptySlot != null)
            {
                ItemStack result = itemDrop.TakeSomeItems(gameObject, oldStack.StackSize);
                emptySlot.SetStack(result);

                itemPickupIndicator.CreateIndicator(result);
                return true;
            }

            // didn't find a place to store the item; we could not pick it up
            return false;
        }

        private int GetHotbarScrollDirection()
        {
            if (GameConfig.InvertedHotbarScrolling)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }


        private void HandleHotbarSelection()
        {
            float scrollAmt = Input.mouseScrollDelta.y;
            // Truncation means a fractional scroll such as 0.5 shifts by 0; the inverted setting
            // flips the sign, so 1 becomes -1.
            int scrollAmtInt = (int)(scrollAmt * GetHotbarScrollDirection());
            if (scrollAmt != 0)
            {
                PlayerInventory.shiftHotbarSelection(scrollAmtInt);
            }

            foreach (KeyCode key in HotbarUtil.hotbarKeys)
            {
                if (Input.GetKeyDown(key))
                {
                    // Alpha1 maps to slot 0, Alpha2 to 1 and so on; Alpha0 gives -1 before the
                    // mod.
                    int slotNum = MathUtil.mod(((int)key) - ((int)KeyCode.Alpha1), 10);
                    PlayerInventory.SetHotbarSelection(slotNum);
                }
            }
        }
    }
}
