/*
 * Serializable record of one shop offer: an item type, the stock the shopkeeper holds, its gold
 * price and a chance value, with stock, price and chance defaulting to 1.
 */
using UnityEngine;

namespace BelowTheStone
{
    [System.Serializable]
    public class ShopItems
    {
        public ItemType itemType;
        public int amountShopkeepHas    = 1;
        public int goldPrice            = 1;
        public float percentChance      = 1.0f;

        public ShopItems()
        {
        }
    
        public ShopItems(ItemType item, int stock = 1, int price = 1, float rarity = 1.0f)
        {
            this.itemType           = item;
            this.amountShopkeepHas  = stock;
            this.goldPrice          = price;
            this.percentChance      = rarity;
        }
    }
}
