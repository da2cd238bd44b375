/*
 * Looks up BiomeType assets by nameID in the "Biome" category of the first SODatabase, which the
 * static constructor resolves once, on first use of the class.
 */
using UnityEngine;
using BelowTheStone.NewDatabase;
namespace BelowTheStone.Databases
{
    /// <summary>
    /// Interface to access the Biome ScriptableObjectDatabase
    /// </summary>
    public class Biomes : Database<BiomeType>
    {
        public static SODatabase db;
        static Biomes()
        {
            db = SODatabase.FindFirstDatabase();
        }

        public static BiomeType GetBiome(string nameID) => (BiomeType)db.Get("Biome", nameID);
    }
}
