/*
 * Provides extension helpers over Inventory and InventorySlot for crafting and moving items, plus
 * a static record of the last slot an add or move wrote to. Recipe ingredients are counted and
 * removed from a primary inventory, with a backup inventory covering any shortfall. Moves between
 * inventories follow the same merge-then-first-empty order as Inventory.AddItem, optionally
 * limited to the slots a caller-supplied predicate accepts.
 */
using BelowTheStone.InventorySystem;
using BelowTheStone.Crafting;
using System;
using UnityEngine;

namespace BelowTheStone.InventorySystem
{
    public static class InventoryUtil
    {
        /// <summary>
        /// Written by Inventory.AddItem and MoveSlotItemToInventory with the receiving slot's
        /// index. It is shared by every inventory, so it holds only the latest write from any of
        /// them.
        /// </summary>
        public static int lastSlotEditedIndex;

        /// <summary>
        /// For each ingredient, the required amount is ItemCount times count. The primary inventory
        /// pays alone when it holds enough. Otherwise, if the two inventories together suffice, the
        /// primary is emptied of that type and the backup pays the remainder. Example: 2 per craft
        /// for 3 crafts needs 6; with 4 in the primary and 5 in the backup, 4 come from the primary
        /// and 2 from the backup.
        /// </summary>
        public static bool RemoveRecipeIngredients(this Inventory inventory, Inventory backupInventory, CraftingRecipe recipe, int count = 1)
        {
            bool result = true;
            foreach (var ingredient in recipe.Ingredients)
            {
                var ingredientType = ingredient.ItemType;

                if (GetItemCount(inventory, ingredientType) >= ingredient.ItemCount * count)
                {
                    result &= inventory.RemoveItems(ingredientType, ingredient.ItemCount * count);
                }
                else if (GetItemCount(inventory, ingredientType) + GetItemCount(backupInventory, ingredientType) >= ingredient.ItemCount * count)
                {
                    // The remainder is computed before the primary is drained, because
                    // GetItemCount would return 0 afterwards.
                    int remainder = ingredient.ItemCount * count - GetItemCount(inventory, ingredientType);
                    inventory.RemoveItems(ingredientType, GetItemCount(inventory, ingredientType));
                    result &= backupInventory.RemoveItems(ingredientType, remainder);
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Sums every slot of the type, so the total can span several partial stacks.
        /// </summary>
        public static int GetItemCount(this Inventory inventory, ItemType type)
        {
            int items = 0;
            foreach (var element in inventory)
            {
                if (element.slot.ItemStack.ItemType == type)
                {
                    items += element.slot.ItemStack.StackSize;
                }
            }
            return items;
        }

        /// <summary>
        /// IsType also requires a positive size, so drained stacks are skipped. Returns the first
        /// match in slot order, or null if there is none.
        /// </summary>
        public static ItemStack FindItemStackOfType(this Inventory inventory, ItemType itemType)
        {
            ItemStack stackResult = null;
            foreach (var element in inventory)
            {
                if (element.slot.ItemStack.IsType(itemType))
                {
                    stackResult = element.slot.ItemStack;
                    break;
                }
            }
            return stackResult;
        }


        /// <summary>
        /// Checks if there is not enough space in this inventory to fit this itemstack
        /// This function doesn't actually put the item stack in the inventory, it just indicates if the recipe cannot fit in the inventory totally
        /// </summary>
        public static bool CannotFitRecipeItemsIntoInventory(this Inventory inventory, ItemStack itemStack, int stackSizeMultiplier)
        {
            foreach (var slot in inventory.Items)
            {
                if (slot.IsEmpty)
                {
                    return false;
                }

                if (slot.ItemStack.ItemType == itemStack.ItemType)
                {
                    if (stackSizeMultiplier * itemStack.StackSize + slot.ItemStack.StackSize <= slot.ItemStack.StackLimit)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static void LastEditedSlotIndex(int slot)
        {
            lastSlotEditedIndex = slot;
        }

        /// <summary>
        /// Runs the same pass as Inventory.AddItem, with two differences. The predicate, given a
        /// slot index, can rule slots out both as merge targets and as the empty fallback. The
        /// source slot is reset to EMPTY_STACK once the stack has fully moved. A partial merge that
        /// finds no free slot returns false, leaving the reduced stack in the source slot.
        /// </summary>
        public static bool MoveSlotItemToInventory(this Inventory thisInv, InventorySlot slotItemToMove, Func<int, bool> validSlotCheckFunc)
        {
            ItemStack itemToMove = slotItemToMove.ItemStack;

            InventorySlot firstEmptySlot = null;

            for (int i = 0; i < thisInv.Size; i++)
            {
                var recievingSlot = thisInv.GetSlot(i);
                var recievingSlotStack = thisInv.GetStack(i);

                // create a slot reference for the first empty slot if one exists
                if (firstEmptySlot == null)
                {
                    if (recievingSlot.IsEmpty)
                    {
                        if (validSlotCheckFunc == null || validSlotCheckFunc(i))
                        {
                            firstEmptySlot = recievingSlot;
                        }
                    }
                }

                // if they are of the same item type and the sending stack has no space available on the sending slot 
                if (!recievingSlot.IsEmpty && itemToMove.IsSameTypeAs(recievingSlotStack))
                {
                    if ((validSlotCheckFunc == null || validSlotCheckFunc(i)) && ItemStack.Transfer(itemToMove, recievingSlotStack))
                    {
                        slotItemToMove.SetToEmpty();
                        InventoryUtil.LastEditedSlotIndex(recievingSlot.SlotIndex);
                        return true;
                    }
                }
            }

            if (firstEmptySlot != null)
            {
                // The source's stack object moves over by reference before the source is reset, so
                // the two slots never share it.
                firstEmptySlot.SetStack(itemToMove);
                slotItemToMove.SetToEmpty();
                InventoryUtil.LastEditedSlotIndex(firstEmptySlot.SlotIndex);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits amount items off the source into this slot as a copy with its own Item, so later
        /// edits to one stack do not reach the other. Whatever this slot held is replaced. Example:
        /// taking 3 from a stack of 10 leaves 3 here and 7 in the source; a source brought down to
        /// 0 reads as empty through ItemStack.Empty.
        /// </summary>
        public static void MoveSlotItemToEmptySlot(this InventorySlot thisSlot, InventorySlot slotItemToMove, int amount = 1)
        {
            ItemStack existingItem = slotItemToMove.ItemStack;

            ItemStack newStack = existingItem.Copy();
            thisSlot.SetStack(newStack);
            thisSlot.ItemStack.SetStackSize(amount);

            slotItemToMove.ItemStack.SetStackSize(slotItemToMove.ItemStack.StackSize - amount);
        }
    }
}
