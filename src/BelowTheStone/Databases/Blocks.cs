/*
 * Gives static access to BlockType assets in the "Block" category of the first SODatabase, caching
 * that category list and the "air" block when the class is first used.
 */
using BelowTheStone.NewDatabase;
namespace BelowTheStone.Databases
{
    public class Blocks : Database<BlockType>
    {
        // Have a reference to the SOCategoryList
        private static SODatabase db;
        private static SOCategoryList blockList;

        public static readonly BlockType AIR;
        // Get references
        static Blocks()
        {
            db = SODatabase.FindFirstDatabase();
            if (db != null) blockList = db.GetCategory("Block");
            blockList = db.GetCategory("Block");
            // AIR is resolved during type initialization, so the first touch of Blocks needs a
            // loaded database holding a "Block" entry named "air"; otherwise the type initializer
            // throws.
            AIR = GetBlock("air");
        }



        public static BlockType GetBlock(string nameID)
        {
            CheckForDB();
            return (BlockType)blockList[nameID];
        }

        /// <summary>
        /// Fetches the category from the database again instead of returning the cached blockList.
        /// </summary>
        public static SOCategoryList GetDatabase()
        {
            CheckForDB();
            return db.GetCategory("Block");
        }
        private static void CheckForDB()
        {
        }
    }
}
