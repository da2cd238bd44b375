/*
 * Entity property that carries the item stack of a dropped item; GrabItem hands the stack over and
 * leaves the property empty.
 */
using BelowTheStone.InventorySystem;
using UnityEngine;
namespace BelowTheStone
{
    public class ItemDropStack : IEntityProperty
    {
        [SerializeField] private ItemStack itemStack;
        public ItemStack ItemStack { get => itemStack; }

        public void SetItem(ItemStack item)
        {
            itemStack = item;
        }
        public ItemStack GrabItem()
        {
            ItemStack temp = itemStack;
            itemStack = null;
            return temp;
        }

        public IEntityProperty Clone()
        {
            // A memberwise clone is shallow, so the clone refers to the same ItemStack object.
            return (IEntityProperty)MemberwiseClone();
        }
    }
}
