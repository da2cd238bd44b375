/*
 * Holds a serializable crafting ingredient. It pairs an item type with the count of it that a
 * recipe needs, and it can be set in the Unity inspector or through the constructor.
 */
using System;
using UnityEngine;

namespace BelowTheStone.Crafting
{
    [Serializable]
    public class Ingredient
    {
        [SerializeField] private int itemCount;
        [SerializeField] private ItemType itemType;

        public int ItemCount => itemCount;
        public ItemType ItemType => itemType;

        public Ingredient(int itemCount, ItemType itemType)
        {
            this.itemCount = itemCount;
            this.itemType = itemType;
        }

        public Ingredient()
        {

        }
    }
}
