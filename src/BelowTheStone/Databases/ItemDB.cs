using BelowTheStone.NewDatabase;
using UnityEngine;

namespace BelowTheStone.Databases
{
    /// <summary>
    /// Reference to all items in the game
    /// </summary>
    public class ItemDB : Database<ItemType>
    {
        static SODatabase db;
        static ItemDB()
        {
            db = SODatabase.FindFirstDatabase();
        }

        public static ItemType GetItem(string nameID) => (ItemType)db.Get("Item", nameID);
    }
}
