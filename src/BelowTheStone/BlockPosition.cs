/*
 * Wraps a Vector2Int as a block coordinate and gives it arithmetic, equality, hashing and
 * conversions to and from Vector2Int and Unity.Mathematics int2. Neighbour properties return new
 * positions one step away, with +y as up, so the value itself is never changed by navigation.
 * ToChunkPosition hands the position to LevelUtil to find its chunk, and BlockCenterPosition gives
 * the world point at the middle of the block.
 */
using BelowTheStone.LevelSystem;
using UnityEngine;
using Unity.Mathematics;

namespace BelowTheStone
{
    /// <summary>
    /// A reference of a position inside of the Level's 2D array. Provides commong
    /// operations that allow an external requesting object to query the block
    /// parameters any direction of the center. 
    /// </summary>
    [System.Serializable]
    public struct BlockPosition : System.IEquatable<BlockPosition>
    {
        private Vector2Int position;
        public Vector2Int Position => position;
        public int x
        {
            get => position.x;
            set => position.x = value;
        }
        public int y
        {
            get => position.y;
            set => position.y = value;
        }


        #region Instantation

        /// <summary>
        /// FloorToInt rounds toward negative infinity, so (2.7, -0.3) becomes (2, -1), not (2, 0).
        /// </summary>
        public BlockPosition(Vector2 blockPos)
        {
            this.position = Vector2Int.FloorToInt(blockPos);
        }

        public BlockPosition(Vector2Int blockPosition)
        {
            this.position = blockPosition;
        }

        public BlockPosition(int x, int y)
        {
            this.position = new Vector2Int(x, y);
        }

        /// <summary>
        /// The Vector2Int sum is turned back into a BlockPosition through the implicit conversion
        /// below.
        /// </summary>
        public static BlockPosition operator +(BlockPosition a, BlockPosition b)
            => (BlockPosition) (a.position + b.position);
        
        public static BlockPosition operator -(BlockPosition a, BlockPosition b)
            => (BlockPosition) (a.position - b.position);

        public static bool operator ==(BlockPosition a, BlockPosition b)
            => a.position == b.position;

        public static bool operator !=(BlockPosition a, BlockPosition b)
            => a.position != b.position;

        /// <summary>
        /// These implicit conversions let Vector2Int and int2 values be passed wherever a
        /// BlockPosition is expected, and the reverse.
        /// </summary>
        public static implicit operator BlockPosition(Vector2Int blockPosition) => new BlockPosition(blockPosition);
        public static implicit operator Vector2Int(BlockPosition blockPosition) => blockPosition.position;
        public static implicit operator BlockPosition(int2 blockPosition) => new BlockPosition(blockPosition.x, blockPosition.y);
        public static implicit operator int2(BlockPosition blockPosition) => new int2(blockPosition.position.x, blockPosition.position.y);
        #endregion

        #region Block Navigation

        /// <summary>
        /// Each neighbour is built from a copy, so the x and y setters of this value are never
        /// touched.
        /// </summary>
        public BlockPosition Above => new BlockPosition(position + Vector2Int.up);
        public BlockPosition Below => new BlockPosition(position + Vector2Int.down);
        public BlockPosition Left => new BlockPosition(position + Vector2Int.left);
        public BlockPosition Right => new BlockPosition(position + Vector2Int.right);

        public BlockPosition TopLeft => new BlockPosition(position + new Vector2Int(-1, 1));
        public BlockPosition TopRight => new BlockPosition(position + new Vector2Int(1, 1));
        public BlockPosition BottomLeft => new BlockPosition(position + new Vector2Int(-1, -1));
        public BlockPosition BottomRight => new BlockPosition(position + new Vector2Int(1, -1));

        /// <summary>
        /// The chunk is not computed here; the result depends on LevelUtil.GetChunkPositionalData.
        /// </summary>
        public ChunkPosition ToChunkPosition => LevelSystem.LevelUtil.GetChunkPositionalData(this).chunk;
        #endregion
        
        /// <summary>
        /// Adds half a block on each axis, so block (3, 4) gives (3.5, 4.5).
        /// </summary>
        public Vector2 BlockCenterPosition => position + new Vector2(0.5f, 0.5f);

        public override int GetHashCode()
        {
            // Hashes the coordinates as float2. Equal positions always give equal hashes, which
            // keeps hashing consistent with Equals and ==.
            return (int) math.hash((float2)(Vector2)position);
        }

        public bool Equals(BlockPosition other)
        {
            return position.Equals(other.position);
        }

        public override string ToString()
        {
            return position.ToString();
        }
    }
}
