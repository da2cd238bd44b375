/*
 * Keeps a running count of the items in the player's main inventory and fills a fixed number of
 * crafting slots with recipes those items can make. UpdateInventoryBreakdown feeds slot changes
 * from an InventoryTracker into an InventoryBreakdown. UpdateCraftingSlots then checks that
 * breakdown against the recipe database.
 */
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.InventorySystem;


namespace BelowTheStone.Crafting {
    public class CraftingManager : MonoBehaviour {
        [SerializeField] private PlayerInventoryScript plyInvScript;
        [SerializeField] private int totalCraftingSlots = 10;

        private InventoryTracker invTracker; 
        private InventoryBreakdown invBreakdown = new InventoryBreakdown();

        public static CraftingManager current;

        private int currentRecipeIndex;
        private List<CraftingRecipe> craftableItems;
        public IReadOnlyList<CraftingRecipe> CraftableItems => craftableItems;

        /// <summary>
        /// The last instance to wake becomes current. The list is padded with nulls so every slot
        /// index is valid before any recipe is found.
        /// </summary>
        private void Awake() {
            current = this;
            craftableItems = new List<CraftingRecipe>(totalCraftingSlots);
            for(int i = 0; i < totalCraftingSlots; i++) {
                craftableItems.Add(null);
            }
        }

        private void Start() {
            invTracker = new InventoryTracker(plyInvScript.PlayerInventory.MainInventory);
        }

        private void Update() {
        }

        /// <summary>
        /// When a slot holds a new item, the old stack is removed and the new one added, with ID 0
        /// meaning empty: 5 of item 3 replaced by 2 of item 7 removes 5 and adds 2. Otherwise only
        /// the size difference is applied.
        /// </summary>
        private bool UpdateInventoryBreakdown() {
            bool changed = false;
            var changedSlots = invTracker.GetChangedSlots();
            foreach(var slotInfo in changedSlots) {
                changed = true;
                InventoryTracker.TrackedSlot slot = slotInfo.trackedData;
                if(slot.ItemChanged) {
                    if(slot.lastItemID != 0)
                        invBreakdown.RemoveItems(slot.lastItemID, slot.lastStackSize);
                    if(slot.itemID != 0)
                        invBreakdown.AddItems(slot.itemID, slot.stackSize);
                } else {
                    int diff = slot.StackDelta;
                    if(diff > 0)
                        invBreakdown.AddItems(slot.itemID, diff);
                    if(diff < 0)
                        invBreakdown.RemoveItems(slot.itemID, Mathf.Abs(diff));
                }
            }

            return changed;
        }

        /// <summary>
        /// Each slot takes the next recipe in database order that can be made at least once. The
        /// index carries over between slots, so no recipe appears twice, and with two craftable
        /// recipes and ten slots, slots 2 to 9 stay null.
        /// </summary>
        private void UpdateCraftingSlots() {
            currentRecipeIndex = 0;
            for(int i = 0; i < totalCraftingSlots; i++) {
                int craftables = 0;
                CraftingRecipe recipe = null;
                while(currentRecipeIndex < CraftingRecipeDatabase.TotalRecipes) {
                    recipe = CraftingRecipeDatabase.GetRecipeAtIndex(currentRecipeIndex);
                    craftables = recipe.HowManyItemsCanIMakeWith(invBreakdown);
                    currentRecipeIndex++;
                    if(craftables != 0) {
                        break;
                    }
                }

                craftableItems[i] = null;
                if(recipe != null && craftables > 0) {
                    craftableItems[i] = recipe;
                }
            }
        }
    }
}
