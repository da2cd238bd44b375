/*
 * Resolves the first SODatabase once and casts entries of its "Ore" category, looked up by nameID,
 * to OreType.
 */
using UnityEngine;
using BelowTheStone.NewDatabase;
namespace BelowTheStone.Databases
{
    public class Ores : Database<OreType>
    {
        public static SODatabase db;
        static Ores()
        {
            db = SODatabase.FindFirstDatabase();
        }

        public static OreType GetOre(string nameID) => (OreType)db.Get("Ore", nameID);
    }
}
