/*
 * Pairs a recipe with the inventory slot indexes chosen to supply it; copies of the struct share
 * one index array.
 */
using BelowTheStone.InventorySystem;

namespace BelowTheStone.Crafting {
    public struct CraftingOrder {
        public CraftingRecipe recipe;
        public int[] inventoryIndexes;

        public CraftingOrder(CraftingRecipe recipe, int[] inventoryIndexes) {
            this.recipe = recipe;
            this.inventoryIndexes = inventoryIndexes;
        }
    }
}
