/*
 * Holds a fixed table of per-tile data and looks it up by tile id. Each entry's position in the
 * table equals its tileID, so Get is a direct array index. The only data kept besides the id is a
 * sprite order, which is either 0 or 1 in the table.
 */
namespace BelowTheStone.Tiles
{
    public class TileData
    {
        public readonly int tileID;
        public readonly int spriteOrder;


        public TileData(int tileID, int spriteOrder)
        {
            this.tileID      = tileID;
            this.spriteOrder = spriteOrder;
        }

        /// <summary>
        /// Any id outside 0 to 46 throws IndexOutOfRangeException, because there is no bounds check
        /// before the array access.
        /// </summary>
        public static TileData Get(int tileID) {
            return tile[tileID];
        }

        /// <summary>
        /// There are 47 entries. Each entry's index must stay equal to its tileID, or Get returns
        /// the wrong tile.
        /// </summary>
        private static readonly TileData[] tile =
        {
            new(0, 1),
            new(1, 1),
            new(2, 1),
            new(3, 1),
            new(4, 1),
            new(5, 1),
            new(6, 1),
            new(7, 1),
            new(8, 1),
            new(9, 1),
            new(10, 1),
            new(11, 1),
            new(12, 1),
            new(13, 0),
            new(14, 0),
            new(15, 1),
            new(16, 0),
            new(17, 0),
            new(18, 0),
            new(19, 1),
            new(20, 1),
            new(21, 1),
            new(22, 1),
            new(23, 0),
            new(24, 1),
            new(25, 1),
            new(26, 1),
            new(27, 0),
            new(28, 0),
            new(29, 0),
            new(30, 1),
            new(31, 0),
            new(32, 1),
            new(33, 1),
            new(34, 1),
            new(35, 1),
            new(36, 1),
            new(37, 0),
            new(38, 0),
            new(39, 0),
            new(40, 1),
            new(41, 1),
            new(42, 1),
            new(43, 1),
            new(44, 1),
            new(45, 1),
            new(46, 1),
        };
    }
}
