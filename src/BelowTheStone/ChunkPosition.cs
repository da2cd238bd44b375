/*
 * Identifies an 8×8-block chunk by its chunk grid coordinate and converts between chunk and world
 * space by that factor of 8. It gives equality, hashing, offsetting by a Vector2Int in chunk
 * units, and a chunk-space distance. Finding the chunk for a world point is left to LevelUtil.
 */
using BelowTheStone.LevelSystem;
using UnityEngine;
using Unity.Mathematics;

namespace BelowTheStone
{

    [System.Serializable]
    public struct ChunkPosition : System.IEquatable<ChunkPosition>
    {
        private Vector2Int position;
        public Vector2Int Position => position;
        /// <summary>
        /// Chunk (2, -1) starts at world block (16, -8).
        /// </summary>
        public Vector2Int WorldPosition => position * 8;
        public int x => position.x;
        public int y => position.y;

        public ChunkPosition(int x, int y)
        {
            this.position = new Vector2Int(x, y);
        }
        
        public ChunkPosition(Vector2Int chunkPosition)
        {
            this.position = chunkPosition;
        }

        public bool IsPointInChunk(Vector2 point)
        {
            Vector2 chunkPos = WorldPosition;
            // Unity's Rect.Contains includes the lower edges and excludes the upper ones. For
            // chunk (2, -1), point (16, -8) is inside, but (24, -8) belongs to the next chunk.
            Rect chunkRect = new Rect(chunkPos, new Vector2(8.0f, 8.0f));
            
            return chunkRect.Contains(point);
        }

        /// <summary>
        /// Floors the point to a block, so (15.9, 0.2) is looked up as block (15, 0).
        /// </summary>
        public static ChunkPosition DetermineFromWorldPosition(Vector2 worldPoint)
        {
            return LevelSystem.LevelUtil.GetChunkPositionalData(Vector2Int.FloorToInt(worldPoint)).chunk;
        }

        /// <summary>
        /// Measured in chunk units; chunks (0,0) and (3,4) are 5 apart, which is 40 blocks.
        /// </summary>
        public static float Distance(ChunkPosition chunk1, ChunkPosition chunk2)
            => Vector2.Distance(chunk1.position, chunk2.position);


        // Static Methods.
        public static implicit operator ChunkPosition(Vector2Int pos) => new ChunkPosition(pos);

        /// <summary>
        /// The offset is in chunks, not blocks.
        /// </summary>
        public static ChunkPosition operator +(ChunkPosition a, Vector2Int b)
            => new ChunkPosition(a.position + b);

        public static ChunkPosition operator -(ChunkPosition a, Vector2Int b)
            => new ChunkPosition(a.position - b);
        
        public static bool operator ==(ChunkPosition a, ChunkPosition b)
            => a.position == b.position;

        public static bool operator !=(ChunkPosition a, ChunkPosition b)
            => a.position != b.position;

        public override string ToString()
        {
            return Position.ToString();
        }

        public override int GetHashCode()
        {
            // Hashes the integer pair; equal positions always give equal hashes.
            return (int)math.hash(new int2(position.x, position.y));
        }

        public bool Equals(ChunkPosition other)
        {
            return position.Equals(other.position);
        }
    }
}
