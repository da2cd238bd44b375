/*
 * Stores the data of one 8 by 8 block area of a level: a grid of BlockTileData created up front,
 * the entities inside it, and a link to its ChunkObject while one is loaded. ChunkLoader calls
 * SetChunkLoaded when a pooled ChunkObject is assigned, which points each block's data at its
 * matching BlockObject, and calls UnloadChunkObject when the object is released. Block and entity
 * lookups work whether or not the chunk is loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BelowTheStone.LevelSystem
{
    /// <summary>
    /// This is a data object that gets loaded and unloaded when within or outside randge of the player.
    /// </summary>
    public class Chunk
    {
        public const int CHUNK_SIZE = 8;
        /// <summary>
        /// Equals CHUNK_SIZE squared (8 × 8); ChunkLoader uses it to walk block objects by flat
        /// index.
        /// </summary>
        public const int BLOCKS_PER_CHUNK = 64;

        [NotNull]
        readonly LevelGrid parentLevel;

        [NotNull]
        readonly FastGrid2D<BlockTileData> blockData;

        [NotNull]
        readonly List<EntityData> chunkEntities;

        [NotNull]
        readonly ChunkPosition chunkPosition;

        [CanBeNull]
        ChunkObject loadedChunkObject;

        bool loaded;

        /// <summary>
        /// levelGrid may be omitted, but IsNearUnloadedChunks needs it. Every cell gets its own
        /// BlockTileData, so no lookup returns null.
        /// </summary>
        public Chunk(int chX, int chY, LevelGrid levelGrid = null)
        {
            parentLevel = levelGrid;
            chunkPosition = new ChunkPosition(chX, chY);
            chunkEntities = new List<EntityData>(10);
            blockData = new FastGrid2D<BlockTileData>(CHUNK_SIZE, CHUNK_SIZE);
            for (int y = 0; y < CHUNK_SIZE; y++)
                for (int x = 0; x < CHUNK_SIZE; x++)
                    blockData[x, y] = new BlockTileData();
        }


        /// <summary>
        /// Returns if this chunk's gameobject is currently instantiated.
        /// </summary>
        public bool ChunkLoaded => LoadedChunkObject != null;

        public bool Loaded => loaded;
        [NotNull]
        public ChunkPosition ChunkPosition => chunkPosition;
        [NotNull]
        public BlockPosition OriginBlock => new(chunkPosition.WorldPosition);

        [CanBeNull]
        public ChunkObject LoadedChunkObject => loadedChunkObject;
        [NotNull]
        public List<EntityData> EntityList => chunkEntities;

        /// <summary>
        /// Precondition: chunkObject must not be null. Each local position's data gets the
        /// BlockObject at the same position before the chunk is marked loaded.
        /// </summary>
        public void SetChunkLoaded([NotNull] ChunkObject chunkObject)
        {
            if (chunkObject == null)
                throw new ArgumentNullException();

            foreach (var localPos in ChunkUtil.IterateChunkLocal())
                blockData[localPos.x, localPos.y].BlockObjectScript = chunkObject.GetBlock(localPos);

            loadedChunkObject = chunkObject;
            loaded = true;
        }

        /// <summary>
        /// Only the chunk's own references are cleared; the BlockObjectScript links set in
        /// SetChunkLoaded stay on the block data.
        /// </summary>
        public void UnloadChunkObject()
        {
            loadedChunkObject = null;
            loaded = false;
        }

        #region Get data methods


        /// <summary>
        /// Takes chunk-local coordinates in 0..7, so world positions must be converted first.
        /// </summary>
        public BlockTileData GetBlockData(BlockPosition localBlockPosition)
        {
            return blockData[localBlockPosition.x, localBlockPosition.y];
        }

        public BlockTileData GetBlockData(Vector2Int localBlockPosition)
        {
            return blockData[localBlockPosition.x, localBlockPosition.y];
        }

        #endregion

        /// <summary>
        /// Duplicates are ignored, so an entity appears at most once per chunk.
        /// </summary>
        public void AddEntity(EntityData entity)
        {
            if (!chunkEntities.Contains(entity))
                chunkEntities.Add(entity);
        }

        public void RemoveEntity(EntityData entity)
        {
            chunkEntities.Remove(entity);
        }

        /// <summary>
        /// A linear scan that returns the first entity whose position converts to blockPos through
        /// LevelUtil.ToBlockPosition, or null if there is none.
        /// </summary>
        public EntityData GetEntityAtBlock(BlockPosition blockPos)
        {
            for (int i = 0; i < chunkEntities.Count; i++)
                if (LevelUtil.ToBlockPosition(chunkEntities[i].Position) == blockPos)
                    return chunkEntities[i];

            return null;
        }

        /// <summary>
        /// Because removal happens before adding, moving an entity within the same chunk still
        /// leaves it in the list once.
        /// </summary>
        public static void MoveEntityToChunk(EntityData entity, Chunk from, Chunk to)
        {
            from.RemoveEntity(entity);
            to.AddEntity(entity);
        }

        public bool IsNearUnloadedChunks()
        {
            var up = chunkPosition + new Vector2Int(0, 1);
            var down = chunkPosition + new Vector2Int(0, -1);
            var left = chunkPosition + new Vector2Int(-1, 0);
            var right = chunkPosition + new Vector2Int(1, 0);

            // The non-short-circuit | queries all four orthogonal neighbours; diagonal neighbours
            // are not checked.
            return parentLevel.IsChunkUnloaded(up) | parentLevel.IsChunkUnloaded(down) | parentLevel.IsChunkUnloaded(left) | parentLevel.IsChunkUnloaded(right);
        }
    }
}
