using BelowTheStone.Crafting;
using BelowTheStone.InventorySystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelowTheStone.UI
{
    public class CraftingSlotUI : MonoBehaviour, IPointerDownHandler
    {
        CraftingSlotUIVisuals slotRenderer;
        CraftingRecipe recipe;
        PlayerInventory plyInv;

        void Awake()
        {
            slotRenderer = GetComponent<CraftingSlotUIVisuals>();
        }
        
        void Start ()
        {
            plyInv = PlayerObject.Client.PlayerInventory;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && recipe != null)
            {
                TryToCraftItem();
            }

            // Left click, craft the item.
            // Right click, return the held item to the main inventory.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                InventorySlot cursorSlot = plyInv.CursorSlot;
                plyInv.MainInventory.AddItem(cursorSlot.ItemStack);
                cursorSlot.SetToEmpty();
            }
        }

        public void SetRecipe (CraftingRecipe recipe)
        {
            this.recipe = recipe;
            slotRenderer.SetRecipe(recipe);
        }

        /// <summary>
        /// Attempts to craft this item and place the result on the cursor. If the cursor holds a
        /// different item type, nothing happens.
        /// </summary>
        private void TryToCraftItem ()
        {
            InventorySlot cursorSlot = plyInv.CursorSlot;

            if (cursorSlot.IsEmpty)
            {
                ItemStack craftedItem = CraftItemFromSlot();
                cursorSlot.SetStack(craftedItem);
            }
            else
            {
                if (cursorSlot.ItemStack.ItemType == recipe.OutputItem.ItemType)
                {
                    ItemStack craftedItem = CraftItemFromSlot();
                    if (!ItemStack.Transfer(craftedItem, cursorSlot.ItemStack))
                    {
                        // Not all of the items could be transferred; move the held stack
                        // to the main inventory and hold the remainder instead.
                        plyInv.MainInventory.AddItem(cursorSlot.ItemStack);
                        cursorSlot.SetStack(craftedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Actually consumes the ingredients and returns the crafted item. If there aren't enough ingredients
        /// to craft, this function will consume what ingredients it can.
        /// </summary>
        /// <returns>
        /// A copy of the recipe's output item.
        /// </returns>
        private ItemStack CraftItemFromSlot ()
        {
            // Track whether every ingredient could be removed.
            bool craftingCompletedProperly = true;

            foreach (var ingredient in recipe.Ingredients)
            {
                bool sucessfullyDeducted = plyInv.MainInventory.RemoveItems(ingredient.ItemType, ingredient.ItemCount);
                craftingCompletedProperly &= sucessfullyDeducted;
            }

            if (!craftingCompletedProperly)
            {
                // The result of this craft is invalid
                Debug.LogError("Crafted an item, but inventory did not have the right amount of items.");
            }

            return recipe.OutputItem.Copy();
        }
    }
}
