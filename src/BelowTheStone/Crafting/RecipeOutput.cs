/*
 * Wraps the item stack that a recipe produces, serialized for the inspector and starting as a new
 * empty stack.
 */
using BelowTheStone.InventorySystem;
using UnityEngine;

namespace BelowTheStone.Crafting
{
    [System.Serializable]
    public class RecipeOutput
    {
        [SerializeField] ItemStack outputItem = new ItemStack();

        public ItemStack ItemStack => outputItem;

        public ItemType ItemType => outputItem.ItemType;
    }
}
