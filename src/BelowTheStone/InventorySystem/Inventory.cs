/*
 * Implements a fixed-size list of slots that stacks merge into, along with an item-ID tally and an
 * index/slot pair used for enumeration. Adding first tops up existing stacks of the same type and
 * otherwise fills the first empty slot, recording the slot it wrote to through
 * InventoryUtil.LastEditedSlotIndex. Removal and lookups scan slots in index order.
 * InventoryBreakdown snapshots an Inventory into per-ID counts that can be adjusted and merged
 * without touching any slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BelowTheStone.InventorySystem
{
    public class Inventory : IEnumerable<InventoryElement>
    {
        protected List<InventorySlot> items;
        public IReadOnlyList<InventorySlot> Items => items;
        public int Size => items.Count;

        /// <summary>
        /// Each slot's SlotIndex equals its list position, and only this constructor adds slots, so
        /// Size stays fixed for the inventory's lifetime.
        /// </summary>
        public Inventory(int size)
        {
            items = new List<InventorySlot>(size);
            for (int i = 0; i < size; i++)
            {
                items.Add(new InventorySlot(i));
            }
        }

        public void Clear()
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Each slot gets the shared EMPTY_STACK reference back rather than having its old
                // stack zeroed, so stack objects handed out earlier keep their contents.
                items[i].SetToEmpty();
            }
        }

        public ItemStack GetStack(int slotIndex)
        {
            return items[slotIndex].ItemStack;
        }

        public void SetStack(int slot, ItemStack stack)
        {
            items[slot].SetStack(stack);
        }

        public InventorySlot GetSlot(int slotIndex)
        {
            return items[slotIndex];
        }

        /// <summary>
        /// This is a single pass. It remembers the first empty slot while merging into every
        /// non-empty slot of the same type in order. ItemStack.Transfer moves as much as fits and
        /// returns true only once stackToAdd is used up, so a stack can spill across several
        /// partial stacks before the remainder lands in the first empty slot. Example: adding 30
        /// when slot 2 holds 95 of a limit of 99 moves 4 there, and the remaining 26 goes into the
        /// first empty slot. On false, stackToAdd has already lost whatever merged.
        /// </summary>
        public bool AddItem(ItemStack stackToAdd)
        {
            InventorySlot firstEmptySlot = null;

            for (int i = 0; i < items.Count; i++)
            {
                var recievingSlot = items[i];
                var recievingStack = items[i].ItemStack;
                if (firstEmptySlot == null)
                {
                    if (recievingSlot.IsEmpty)
                    {
                        firstEmptySlot = recievingSlot;
                    }
                }

                // if they are of the same item type and the sending stack has no space available on the sending slot 
                if (!recievingSlot.IsEmpty && stackToAdd.IsSameTypeAs(recievingStack))
                {
                    if (ItemStack.Transfer(stackToAdd, recievingStack))
                    {
                        InventoryUtil.LastEditedSlotIndex(recievingSlot.SlotIndex);
                        return true;
                    }
                }
            }

            if (firstEmptySlot != null)
            {
                // The caller's stack object itself is stored in the slot, not a copy, so later
                // changes to that object show up in the inventory.
                firstEmptySlot.SetStack(stackToAdd);
                InventoryUtil.LastEditedSlotIndex(firstEmptySlot.SlotIndex);
                return true;
            }

            //stack could not fit into the inventroy
            return false;
        }

        /// <summary>
        /// An occupied slot is not merged into specifically; the stack is offered to the whole
        /// inventory through AddItem instead.
        /// </summary>
        public bool AddItemToSlot(ItemStack stackToAdd, InventorySlot slot)
        {
            if (slot.IsEmpty)
            {
                slot.SetStack(stackToAdd);
                return true;
            }
            else
            {
                return AddItem(stackToAdd);
            }
        }

        public bool AddNewItem(ItemType itemType, int stackSize = 1)
        {
            ItemStack stack = new ItemStack(itemType, stackSize);
            return AddItem(stack);
        }

        public bool AddNewItemToSlot(ItemType itemType, int stackSize, int slotIndex)
        {
            return AddNewItemToSlot(itemType, stackSize, items[slotIndex]);
        }

        /// <summary>
        /// Builds a fresh stack of the given type and size. As in AddItemToSlot, an occupied slot
        /// sends it through AddItem instead.
        /// </summary>
        public bool AddNewItemToSlot(ItemType itemType, int stackSize, InventorySlot slot)
        {
            ItemStack stack = new ItemStack(itemType, stackSize);
            if (slot.IsEmpty)
            {
                slot.SetStack(stack);
                return true;
            }
            else
            {
                return AddItem(stack);
            }
        }

        /// <summary>
        /// Drains matching slots in index order until count items are gone, returning true as soon
        /// as count reaches zero. Example: removing 7 from slots holding 5 and 4 empties the first
        /// slot and leaves 2 in the second. A false result means every matching slot has been
        /// drained.
        /// </summary>
        public bool RemoveItems(ItemType itemToRemove, int count = 1)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var invItem = items[i];
                var invStack = invItem.ItemStack;

                if (invItem.ContainsItem(itemToRemove))
                {
                    // Taking the smaller of the stack size and the remaining count keeps a slot's
                    // count from going below zero.
                    int amountToSubtract = Math.Min(invStack.StackSize, count);

                    count -= amountToSubtract;

                    invStack.SubtractItems(amountToSubtract);

                    if (invStack.StackSize == 0)
                    {
                        // ContainsItem checks only the type, not the count, so the item is cleared
                        // as well; otherwise a drained stack would keep matching later searches.
                        invItem.ItemStack.MakeEmpty();
                    }

                    if (count == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool HasItem(ItemType item)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ContainsItem(item))
                {
                    return true;
                }
            }
            return false;
        }


        public void Swap(int slotA, int slotB)
        {
            InventorySlot.SwapStacks(items[slotA], items[slotB]);
        }

        /// <summary>
        /// Returns null when every slot is occupied.
        /// </summary>
        public InventorySlot FindFirstEmpty()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].IsEmpty)
                {
                    return items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Yields a new InventoryElement per slot, pairing it with its index. Enumeration is lazy,
        /// so each slot reflects its state at the moment it is reached.
        /// </summary>
        public IEnumerator<InventoryElement> GetEnumerator()
        {
            for (int i = 0; i < items.Count; i++)
            {
                yield return new InventoryElement(i, items[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Keeps per-item-ID counts in a SortedList, so iteration runs in ascending ID order. Counts
    /// that reach zero are removed rather than stored.
    /// </summary>
    public class InventoryBreakdown
    {
        private SortedList<int, int> invDict = new SortedList<int, int>(64);

        /// <summary>
        /// Rebuilds the tally from scratch from the non-empty slots, summing stacks that share an
        /// ID. The old tally is cleared even when the call then throws for a null inventory.
        /// </summary>
        public void SetToInventory(Inventory inventory)
        {
            invDict.Clear();
            if (inventory == null)
            {
                throw new ArgumentNullException(nameof(inventory));
            }
            foreach (InventorySlot slot in inventory.Items)
            {
                if (!slot.IsEmpty)
                {
                    AddItems(slot.ItemStack.ItemType.ID32, slot.ItemStack.StackSize);
                }
            }
        }

        public void AddItems(int itemID, int itemCount)
        {
            if (invDict.ContainsKey(itemID))
            {
                invDict[itemID] += itemCount;
                return;
            }
            invDict.Add(itemID, itemCount);
        }

        /// <summary>
        /// Subtracts only when the ID is present with at least itemCount; otherwise the tally is
        /// left unchanged and an error is logged. Example: with 5 held, removing 5 deletes the
        /// entry, while removing 6 logs the error and leaves 5.
        /// </summary>
        public void RemoveItems(int itemID, int itemCount)
        {
            if (invDict.TryGetValue(itemID, out var amountInInv) && amountInInv >= itemCount)
            {
                invDict[itemID] -= itemCount;
                if (invDict[itemID] == 0)
                {
                    invDict.Remove(itemID);
                }
                return;
            }
            UnityEngine.Debug.LogError("Trying to remove more items from InventoryBreakdown than there are");
        }

        /// <summary>
        /// Absent IDs yield 0, because TryGetValue leaves the out value at its default.
        /// </summary>
        public int GetItemCount(int itemID)
        {
            invDict.TryGetValue(itemID, out var count);
            return count;
        }

        /// <summary>
        /// Adds the other tally's counts into this one; the other breakdown is not modified.
        /// </summary>
        public void MergeBreakDown(InventoryBreakdown otherInventory)
        {
            foreach (var item in otherInventory.invDict)
            {
                AddItems(item.Key, item.Value);
            }
        }
    }

    public struct InventoryElement
    {
        public readonly int index;
        public readonly InventorySlot slot;

        public InventoryElement(int index, InventorySlot associatedSlot)
        {
            this.index = index;
            slot = associatedSlot;
        }
    }
}
