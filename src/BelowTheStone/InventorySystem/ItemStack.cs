/*
 * Models items, counted stacks of them and the player's inventory built from them. An Item carries
 * its ItemType plus optional attributes, which Copy clones deeply. An ItemStack pairs an Item with
 * a count capped by the type's StackLimit, and its static transfers move counts between stacks
 * within that cap. PlayerInventory combines a main inventory, whose first ten slots form the
 * hotbar, with an armour inventory and a cursor slot, and gives UI feedback when the hotbar
 * selection changes.
 */
using BelowTheStone.Databases;
using System;
using UnityEngine;

namespace BelowTheStone.InventorySystem
{
    [Serializable]
    public class Item
    {
        /// <summary>
        /// The constructor sets this to null; Copy clones whatever it holds using its own Copy
        /// method.
        /// </summary>
        private ItemAttributes attributes;

        [SerializeField] private ItemType itemType;

        public Item(ItemType itemType)
        {
            this.itemType = itemType;
            this.attributes = null;
        }

        public ItemType Type => itemType;

        /// <summary>
        /// The type stored is whatever ItemDB.GetItem returns for the passed type's name, not the
        /// passed object itself.
        /// </summary>
        public static Item CreateFromType(ItemType itemType)
        {
            return new Item(ItemDB.GetItem(itemType.name));
        }

        /// <summary>
        /// Compares the types with ==, so two null types compare equal and all items emptied by
        /// MakeEmpty match each other.
        /// </summary>
        public bool IsSameTypeAs(Item item)
        {
            return itemType == item.itemType;
        }

        public Item Copy()
        {
            var itemCopy = (Item)this.MemberwiseClone();
            itemCopy.attributes = this.attributes?.Copy();
            return itemCopy;
        }
    }

    [Serializable]
    public class ItemStack
    {
        /// <summary>
        /// A single shared instance that new slots and SetToEmpty point at, and that Empty checks
        /// for by reference. Any in-place change to it would show in every slot that holds it.
        /// </summary>
        public static readonly ItemStack EMPTY_STACK = new ItemStack();

        [SerializeField] private int stackSize = 0;
        [SerializeField] private Item item;

        public ItemStack()
        {
            this.item = new Item(null);
            this.stackSize = 0;
        }

        public ItemStack(ItemType itemType, int stackSize)
        {
            this.stackSize = stackSize;
            this.item = new Item(itemType);
        }

        public ItemStack(Item itemData, int stackSize)
        {
            this.stackSize = stackSize;
            this.item = itemData.Copy();
        }

        public int StackSize => stackSize;

        /// <summary>
        /// Unlike StackLimit, this reads the type without a null check, so it needs a typed stack.
        /// </summary>
        public int EmptySpace => item.Type.StackLimit - stackSize;

        /// <summary>
        /// Typeless stacks report a limit of 0, which makes Transfer move nothing into them.
        /// </summary>
        public int StackLimit => item.Type?.StackLimit ?? 0;

        public ItemType ItemType => item.Type;
        public Item Item => item;

        public int TypeID => item.Type?.ID32 ?? 0;

        /// <summary>
        /// True for a zero count, a missing item, a typeless item or the shared EMPTY_STACK.
        /// Because &amp;&amp; binds tighter than ||, the middle term reduces to a check for a
        /// typeless item.
        /// </summary>
        public bool Empty => stackSize == 0 || item == null || (item != null && item.Type == null || this == EMPTY_STACK);

        /// <summary>
        /// The stricter counterpart of Empty: true only for a positive count with a typed item.
        /// </summary>
        public bool IsValid => stackSize > 0 && item != null && item.Type != null;

        public void SetStackSize(int amount)
        {
            stackSize = amount;
        }

        /// <summary>
        /// Clamped to the range 0 to StackLimit, so subtracting too much leaves 0 rather than a
        /// negative count. It needs a typed item.
        /// </summary>
        public void SubtractItems(int amount)
        {
            stackSize = Mathf.Clamp(stackSize - amount, 0, item.Type.StackLimit);
        }

        /// <summary>
        /// Clears this stack object in place rather than swapping in EMPTY_STACK, so every holder
        /// of this reference sees it emptied.
        /// </summary>
        public void MakeEmpty()
        {
            this.stackSize = 0;
            this.item = new Item(null);
        }

        public bool IsSameTypeAs(ItemStack otherStack)
        {
            return otherStack != null && item.IsSameTypeAs(otherStack.item);
        }

        public bool IsType(ItemType itemType)
        {
            return stackSize > 0 && ItemType == itemType;
        }


        /// <summary>
        /// Moves the smaller of from's size and the room left in to, and returns true only when
        /// from is used up; from itself is not reset. Example: moving from a stack of 30 into 90 of
        /// a limit of 99 moves 9, leaving 99 and 21 and returning false.
        /// </summary>
        public static bool Transfer(ItemStack from, ItemStack to)
        {
            int amount = Mathf.Min(from.stackSize, to.StackLimit - to.StackSize);

            to.stackSize += amount;
            from.stackSize -= amount;
            return from.stackSize == 0;
        }

        /// <summary>
        /// Works like Transfer but is capped by amount as well as by room, and it resets from with
        /// MakeEmpty when its count reaches 0. Example: moving 5 from a stack of 12 into 97 of a
        /// limit of 99 moves only 2.
        /// </summary>
        public static void TransferSetAmount(ItemStack from, ItemStack to, int amount)
        {
            int toTransfer = Mathf.Min(amount, to.StackLimit - to.StackSize);
            to.stackSize += toTransfer;
            from.stackSize -= toTransfer;

            if (from.stackSize == 0)
            {
                from.MakeEmpty();
            }
        }

        /// <summary>
        /// MemberwiseClone copies the count, and the Item is then replaced with its own copy, so
        /// the new stack shares no Item with this one.
        /// </summary>
        public ItemStack Copy()
        {
            var itemCopy = (ItemStack)this.MemberwiseClone();
            itemCopy.item = this.item.Copy();
            return itemCopy;
        }

        public override string ToString()
        {
            // Requires a typed item; InventorySlot.ToString reaches this only for slots that are
            // not empty.
            return $"{item.Type.DisplayName} x {stackSize}";
        }
    }

    public class PlayerInventory
    {
        private Inventory mainInventory;
        private ArmorInventory armorInventory;

        private InventorySlot cursorItem;

        public const int HOTBAR_SIZE = 10;
        public const int INVENTORY_SIZE = 18;

        public UI.HotbarSelectorUI hotbarSelector;

        public int HotbarSelection { get; private set; }

        /// <summary>
        /// This property is static, so it points at the cursor slot of the most recently
        /// constructed PlayerInventory.
        /// </summary>
        public static InventorySlot ClientCursorSlot { get; private set; }

        public PlayerInventory()
        {
            // Creates 28 slots: indices 0 to 9 are the hotbar that HotbarSelection indexes, and 10
            // to 27 are reached through GetMainSlot, which adds HOTBAR_SIZE.
            mainInventory = new Inventory(HOTBAR_SIZE + INVENTORY_SIZE);
            armorInventory = new ArmorInventory();
            cursorItem = new InventorySlot();
            ClientCursorSlot = cursorItem;
        }

        public Inventory MainInventory => mainInventory;

        public ArmorInventory ArmorInventory => armorInventory;

        public InventorySlot CursorSlot => cursorItem;

        public InventorySlot GetMainSlot(int index)
        {
            return mainInventory.GetSlot(index + HOTBAR_SIZE);
        }

        /// <summary>
        /// Feedback plays only when the resolved index differs from the previous one and a sound
        /// bank is loaded. An empty slot plays the empty-slot sound; an occupied one plays the
        /// normal sound and blinks the selector if one is assigned.
        /// </summary>
        public void SetHotbarSelection(int index)
        {
            int previousIndex = HotbarSelection;
            HotbarSelection = MathUtil.mod(index, HOTBAR_SIZE);
            if (previousIndex != HotbarSelection)
            {
                if (SoundPlayer.SoundBank != null)
                {
                    if (mainInventory.GetSlot(HotbarSelection).IsEmpty)
                    {
                        SoundPlayer.PlaySound(SoundPlayer.SoundBank.hotbarSlotChangeEmpty, SoundPlayer.ChannelType.ui);
                    }
                    else
                    {
                        SoundPlayer.PlaySound(SoundPlayer.SoundBank.hotbarSlotChange, SoundPlayer.ChannelType.ui);

                        if (hotbarSelector)
                        {
                            TransformAnimator.PlayBlinkAnimation(hotbarSelector.transform, 3.5f, 0.075f);
                        }
                    }
                }
            }
        }

        public void Clear()
        {
            mainInventory.Clear();
            armorInventory.Clear();
            cursorItem.SetToEmpty();
        }

        public void shiftHotbarSelection(int indexShift)
        {
            SetHotbarSelection(HotbarSelection + indexShift);
        }

        /// <summary>
        /// Returns the stack in the selected hotbar slot, which may be the shared EMPTY_STACK.
        /// </summary>
        public ItemStack GetEquippedItem()
        {
            return mainInventory.GetSlot(HotbarSelection).ItemStack;
        }
    }
}
