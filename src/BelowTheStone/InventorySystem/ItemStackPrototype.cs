// Describes an item stack to be made: the item type and how many.
using System;

namespace BelowTheStone.InventorySystem
{
    [Serializable]
    public struct ItemStackPrototype
    {
        public ItemType type;
        public int stackSize;
    }
}
