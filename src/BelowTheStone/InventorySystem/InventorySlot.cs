/*
 * Wraps a single item stack in a numbered slot, and tracks how a whole inventory's slots change
 * between polls. Slots start out holding the shared ItemStack.EMPTY_STACK and store stack
 * references directly, so moving stacks between slots moves objects rather than copying counts.
 * InventoryTracker keeps a per-slot snapshot of item ID and stack size. Each enumeration of
 * GetChangedSlots compares the live slots with that snapshot and advances the snapshot for the
 * slots that differ.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.InventorySystem
{
    public class InventorySlot
    {
        private int slotIndex;

        private ItemStack itemStack = ItemStack.EMPTY_STACK;

        /// <summary>
        /// The parameterless form leaves SlotIndex at 0; PlayerInventory uses it for the cursor
        /// slot.
        /// </summary>
        public InventorySlot()
        {

        }

        public InventorySlot(int slotIndex)
        {
            this.slotIndex = slotIndex;
        }

        public ItemStack ItemStack => itemStack;

        /// <summary>
        /// A null stack counts as ID 0 and size 0, the same values a fresh TrackedSlot starts with,
        /// so an empty slot reports no change.
        /// </summary>
        public int EffectiveItemID
        {
            get
            {
                if (itemStack == null)
                {
                    return 0;
                }
                return itemStack.TypeID;
            }
        }

        public int EffectiveStackSize
        {
            get
            {
                if (itemStack == null)
                {
                    return 0;
                }
                return itemStack.StackSize;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return itemStack == null || this.ItemStack.Empty;
            }
        }

        public int SlotIndex => slotIndex;

        public void SetStack(ItemStack itemStack)
        {
            this.itemStack = itemStack;
        }

        public void SetToEmpty()
        {
            itemStack = ItemStack.EMPTY_STACK;
        }

        public bool ContainsItem(ItemType itemType)
        {
            return itemStack != null && itemStack.ItemType == itemType;
        }

        /// <summary>
        /// Merges as much of from into to as fits; from's stack is cleared through MakeEmpty only
        /// when it is fully used up. A target holding a typeless stack, such as EMPTY_STACK, has a
        /// StackLimit of 0, so nothing moves into it.
        /// </summary>
        public static void Transfer(InventorySlot from, InventorySlot to)
        {
            if (ItemStack.Transfer(from.itemStack, to.itemStack))
            {
                from.itemStack.MakeEmpty();
            }
        }

        /// <summary>
        /// Swaps references only, so the stack objects and their counts are untouched.
        /// </summary>
        public static void SwapStacks(InventorySlot slot1, InventorySlot slot2)
        {
            var temp = slot2.itemStack;
            slot2.itemStack = slot1.itemStack;
            slot1.itemStack = temp;
        }

        public override string ToString()
        {
            if (IsEmpty)
            {
                return "Empty Slot";
            }

            return itemStack.ToString();
        }
    }

    public class InventoryTracker
    {
        private List<ChangedSlot> changedSlots = new List<ChangedSlot>(10);

        public IReadOnlyList<ChangedSlot> ChangedSlots => changedSlots;

        private Inventory trackedInventory;

        private TrackedSlot[] trackedSlots;

        public Inventory TrackedInventory => trackedInventory;

        /// <summary>
        /// The snapshot array is sized once from the inventory's Size. Every snapshot starts at ID
        /// 0 and size 0, so the first poll reports every non-empty slot.
        /// </summary>
        public InventoryTracker(Inventory inventoryToTrack)
        {
            trackedInventory = inventoryToTrack;
            trackedSlots = new TrackedSlot[trackedInventory.Size];
            for (int i = 0; i < trackedInventory.Size; i++)
            {
                trackedSlots[i] = new TrackedSlot();
            }
        }

        /// <summary>
        /// Yields changes lazily: a slot's snapshot advances only when the enumerator reaches it,
        /// so a caller that stops early leaves later slots to be reported on the next poll. Each
        /// edit is reported once; polling again without new edits yields nothing.
        /// </summary>
        public IEnumerable<ChangedSlot> GetChangedSlots()
        {
            for (int i = 0; i < trackedInventory.Size; i++)
            {
                var trackedSlot = trackedInventory.GetSlot(i);
                var internalData = trackedSlots[i];
                if (internalData.IsDifferentFrom(trackedSlot))
                {
                    internalData.UpdateData(trackedSlot);
                    // trackedData is the live TrackedSlot object, so its fields change if the slot
                    // is reported again on a later poll.
                    yield return new ChangedSlot
                    {
                        slotIndex = i,
                        trackedData = internalData
                    };
                }
            }
        }

        public class TrackedSlot
        {
            public int itemID;
            public int stackSize;

            public int lastStackSize;
            public int lastItemID;

            /// <summary>
            /// Example: a slot going from 5 to 3 of the same item gives a StackDelta of -2 and
            /// ItemChanged false, while emptying a stack of 5 gives a StackDelta of -5.
            /// </summary>
            public int StackDelta => stackSize - lastStackSize;

            public bool ItemChanged => itemID != lastItemID;

            /// <summary>
            /// Shifts the current values into the last fields before storing the slot's new ones,
            /// so the deltas describe only the most recent change.
            /// </summary>
            public void UpdateData(InventorySlot slot)
            {
                var id = slot.EffectiveItemID;
                var stackSize = slot.EffectiveStackSize;

                lastStackSize = this.stackSize;
                this.stackSize = stackSize;

                lastItemID = this.itemID;
                this.itemID = id;
            }

            public bool IsDifferentFrom(InventorySlot slot)
            {
                var id = slot.EffectiveItemID;
                var stackSize = slot.EffectiveStackSize;
                if (itemID != id || this.stackSize != stackSize)
                {
                    return true;
                }
                return false;
            }
        }

        public struct ChangedSlot
        {
            public int slotIndex;
            public TrackedSlot trackedData;
        }
    }
}
