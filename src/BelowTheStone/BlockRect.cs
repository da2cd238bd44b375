/*
 * Holds a block-grid rectangle as a start block plus a size, with a derived center block.
 */
using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// A rectangular region of blocks, starting at a block and spanning a size.
    /// </summary>
    public struct BlockRect
    {
        public BlockPosition startBlock;
        public Vector2Int regionSize;

        /// <summary>
        /// Halving uses integer division, so odd sizes round down: a size of (5, 3) puts the center
        /// at the start block offset by (2, 1).
        /// </summary>
        public BlockPosition CenterBlock => startBlock + new BlockPosition(regionSize / 2);

        /// <summary>
        /// Width and height are stored unchecked.
        /// </summary>
        public BlockRect(int x, int y, int width, int height)
        {
            this.startBlock = new BlockPosition(x, y);
            this.regionSize = new Vector2Int(width, height);
        }

        public BlockRect(int x, int y, Vector2Int regionSize)
        {
            this.startBlock = new BlockPosition(x, y);
            this.regionSize = regionSize;
        }

        public BlockRect(BlockPosition startBlock, Vector2Int regionSize)
        {
            this.startBlock = startBlock;
            this.regionSize = regionSize;
        }
    }
}
