/*
 * Serializable loot entry that creates stacks of one item type with a random size.
 */
using UnityEngine;
using BelowTheStone.InventorySystem;

namespace BelowTheStone.Util {
    [System.Serializable]
    public class ItemStackPicker : IPickableItem<ItemStack> {
        [SerializeField] private ItemType itemType;
        [SerializeField] private Vector2Int stackSizeRange = new Vector2Int(1,1);

        public int StackSizeLow => stackSizeRange.x;
        public int StackSizeHigh => stackSizeRange.y;
        public ItemType ItemType => itemType;

        /// <summary>
        /// Unity's integer Random.Range excludes its maximum, so the +1 makes the upper bound
        /// inclusive: a range of (1,3) yields 1, 2 or 3.
        /// </summary>
        public int PickStackSize() => Random.Range(stackSizeRange.x, stackSizeRange.y + 1);
        public ItemStack GenerateSingle() => new ItemStack(new Item(itemType), 1);
        public ItemStack Pick() =>
            new ItemStack(new Item(itemType), 
                Random.Range(stackSizeRange.x, stackSizeRange.y + 1));
    }
}
