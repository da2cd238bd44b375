/*
 * Lets the player mark inventory stacks for sale, tracks them and sells them to the shop as one
 * batch. Toggling a slot adds or removes its stack and a highlight named after the slot index,
 * which is the only link used to find that highlight again. Every toggle recomputes the cached
 * gold total. Confirming a sale pays out that cached total, moves each stack into shop stock and
 * clears the selection and highlights.
 */
using System.Collections.Generic;
using BelowTheStone.InventorySystem;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class ShopkeepItemSell : Singleton<ShopkeepItemSell>
    {
        [SerializeField]
        private Transform highlightPrefab;

        [SerializeField]
        private TextMeshProUGUI sellTotalText;

        [SerializeField]
        private Image sellRemainderBar;

        [SerializeField]
        private SoundEffectGroup sellSound;

        /// <summary>
        /// Holds the stacks themselves, not the slots, so membership is tested through the
        /// ItemStack reference.
        /// </summary>
        private List<ItemStack> selectedSlots   = new List<ItemStack>();
        private GameObject      inventorySellHandler;

        /// <summary>
        /// Multiplier on the summed item value; 1 pays full value.
        /// </summary>
        private float shopSellRatio = 1.0f;
        /// <summary>
        /// The floored total from the last UpdateSellTotalAmount call. Both the confirmation text
        /// and the payout read this value.
        /// </summary>
        private int currentTotalGoldValue;

        protected override void Awake()
        {
            base.Awake();
            inventorySellHandler = new GameObject("Inventory Sell Highlights");

            var invGo = MasterUI.Instance.Inventory.gameObject;
            // Assigning parent keeps world scale, so local scale is reset to one afterwards.
            inventorySellHandler.transform.parent = invGo.transform.parent;
            inventorySellHandler.transform.localScale = Vector3.one;
            // Placed as the sibling right after the inventory, so the highlights draw on top of
            // it.
            inventorySellHandler.transform.SetSiblingIndex(invGo.transform.GetSiblingIndex() + 1);
        }

        public void SetShopSellRatio(float i_shopSellRatio)
        {
            shopSellRatio = i_shopSellRatio;
        }

        public void SelectedSlotHandler(InventorySlot inventorySlot, Vector3 slotPos)
        {
            if(selectedSlots.Contains(inventorySlot.ItemStack))
            {
                var child = inventorySellHandler.transform.Find("Slot " + inventorySlot.SlotIndex);
                // If the highlight can't be found, the stack stays selected.
                if(child != null)
                {
                    selectedSlots.Remove(inventorySlot.ItemStack);
                    Destroy(child.gameObject);
                }
            }
            else
            {
                selectedSlots.Add(inventorySlot.ItemStack);

                var enemyHighlightGO = Instantiate(highlightPrefab, slotPos, Quaternion.Euler(0f, 0f, 0f), inventorySellHandler.transform);
                // Named "Slot N" so the highlight can be found again by name on toggle-off or
                // validation.
                enemyHighlightGO.name = $"Slot {inventorySlot.SlotIndex}";
            }

            UpdateSellTotalAmount();
        }

        private int GetSellPrice()
        {
            return currentTotalGoldValue;
        }

        public void UpdateSellTotalAmount()
        {
            currentTotalGoldValue = 0;
            float price = 0;

            // Walks a copy because invalid stacks are removed from the list during the loop.
            foreach(ItemStack itemStack in new List<ItemStack>(selectedSlots))
            {
                if(!itemStack.IsValid)
                {
                    selectedSlots.Remove(itemStack);
                    continue;
                }
                price += itemStack.ItemType.GoldCoinValue * itemStack.StackSize;
            }

            // Example: value 3 × 5 items = 15, ratio 0.7 gives 10.5, so the total is 10 and the
            // bar fills to 0.5.
            price *= shopSellRatio;
            currentTotalGoldValue = (int)Mathf.Floor(price);
            sellRemainderBar.fillAmount = Mathf.Repeat(price, 1);
            sellTotalText.text = currentTotalGoldValue.ToString();
        }

        // A safeguard to remove highlights from slots that have become empty.
        public void ValidateSlotState(InventorySlot inventorySlot, InventorySlot cursorSlot)
        {
            if(inventorySlot.IsEmpty)
            {
                var child = inventorySellHandler.transform.Find("Slot " + inventorySlot.SlotIndex);
                if(child != null)
                {
                    selectedSlots.Remove(cursorSlot.ItemStack);
                    Destroy(child.gameObject);
                }
            }
        }

        public void OnSellClicked()
        {
            if (selectedSlots.Count > 0)
            {
                MessageBox.ShowConfirmation("Sell", "Are you sure you want to sell these items for " + GetSellPrice().ToString() + " gold?", OnSellConfirmed, null);
            }
            else
            {
                MessageBox.ShowMessage("Oops!", "Sorry buddy, you gotta pick what items to sell.");
            }
        }

        void OnSellConfirmed()
        {
            // Each stack is added to shop stock before it is emptied, because emptying clears its
            // type and size.
            selectedSlots.ForEach(itemStack =>
            {
                ShopkeepUI.AddItemToShop(itemStack.ItemType, itemStack.StackSize);
                itemStack.MakeEmpty();
            });

            // Pays the cached total computed before the stacks were emptied.
            GameUtil.AddBankGold(GetSellPrice());

            selectedSlots.Clear();

            // Destroy is deferred, so removing children while looping over them is allowed.
            foreach (Transform trans in inventorySellHandler.transform)
            {
                Destroy(trans.gameObject);
            }

            SoundPlayer.PlaySound(sellSound, SoundPlayer.ChannelType.ui);
        }

        /// <summary>
        /// Drops the selection and its highlights without selling anything.
        /// </summary>
        public void DestroyAllHighlights()
        {
            selectedSlots.Clear();
            
            foreach (Transform trans in inventorySellHandler.transform)
            {
                Destroy(trans.gameObject);
            }
        }

    }
}
