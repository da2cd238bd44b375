/*
 * Caches the "FloorTile" category of the first SODatabase in its static constructor and casts
 * lookups by nameID to FloorTileType.
 */
using UnityEngine;
using BelowTheStone.NewDatabase;
namespace BelowTheStone.Databases
{
    /// <summary>
    /// Reference to all floor tiles in the game
    /// </summary>
    public class FloorTiles : Database<FloorTileType>
    {
        public static SOCategoryList db;

        public static readonly FloorTileType AIR;

        static FloorTiles()
        {
            db = SODatabase.FindFirstDatabase().GetCategory("FloorTile");
            // AIR is resolved during type initialization, so an "air" floor tile must exist before
            // any member of FloorTiles is touched.
            AIR = GetFloorTile("air");
        }

        public static FloorTileType GetFloorTile(string nameID) => (FloorTileType)db[nameID];
    }
}
