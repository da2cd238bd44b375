/*
 * Holds a level as a square grid of chunks placed in absolute chunk coordinates. It resolves block
 * positions to chunks, tile data, block state, loaded block objects and entities. Each block
 * lookup first splits the block position through LevelUtil.GetChunkPositionalData into a chunk
 * position and a local offset from 0 to 7. It then subtracts originChunk to get the index into the
 * chunk grid. Level bounds are half-open: origin corners are inside, and opposite corners are one
 * past the last chunk or block. The Try variants return null where their Get counterparts would
 * fail on a lookup error or an unloaded chunk.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using BelowTheStone.Databases;

namespace BelowTheStone.LevelSystem
{
    public class LevelGrid
    {
        // -----------
        // : members :
        // -----------
        private FastGrid2D<Chunk> chunkData;

        public readonly int levelSizeInChunks;
        public readonly int levelSizeInBlocks;

        private readonly ChunkPosition originChunk;
        private readonly ChunkPosition oppositeCornerChunk;

        public readonly BlockPosition originBlock;
        public readonly BlockPosition oppositeCornerBlock;

        public FastGrid2D<Chunk> ChunkData { get => chunkData; }
        public BlockPosition OriginPosition { get => originBlock; }

        // ---------------
        // : constructor :
        // ---------------
        public LevelGrid(int levelSizeInChunks, ChunkPosition originChunk)
        {
            // construct the chunk data grid
            chunkData = new FastGrid2D<Chunk>(levelSizeInChunks, levelSizeInChunks);

            // create the chunk data within the data-grid
            for (int y = 0; y < chunkData.Height; y++)
            {
                for (int x = 0; x < chunkData.Width; x++)
                {
                    // Each chunk gets absolute chunk coordinates (grid index plus origin) and a
                    // reference to this grid. This happens before the size and corner fields below
                    // are assigned, so a Chunk constructor sees those fields at their defaults.
                    chunkData[x, y] = new Chunk(x + originChunk.x, y + originChunk.y, this);
                }
            }

            this.levelSizeInChunks = levelSizeInChunks;
            this.originChunk = originChunk;

            // For example, 16 chunks with origin chunk (-8,-8) give 128 blocks per side,
            // originBlock (-64,-64), oppositeCornerBlock (64,64) and oppositeCornerChunk (8,8).
            // Both opposite corners are exclusive.
            levelSizeInBlocks = levelSizeInChunks * 8;
            originBlock = (BlockPosition)(originChunk.Position * 8);
            oppositeCornerBlock = originBlock + new BlockPosition(levelSizeInBlocks, levelSizeInBlocks);
            oppositeCornerChunk = originChunk + new Vector2Int(levelSizeInChunks, levelSizeInChunks);
        }

        public Chunk GetChunk(ChunkPosition chunkPosition)
        {
            // Converts absolute position to grid index: chunk (-8,-8) with origin (-8,-8) reads
            // cell (0,0). No range check is made here; IsChunkInLevel tests the same bounds.
            var chunkData = this.chunkData[chunkPosition.x - originChunk.x, chunkPosition.y - originChunk.y];
            return chunkData;
        }

        public Chunk GetChunk(BlockPosition blockPosition)
        {
            var (offset, _) = LevelUtil.GetChunkPositionalData(blockPosition);
            var chunk = GetChunk(offset);
            return chunk;
        }

        public BlockTileData GetBlockTile(BlockPosition blockPosition)
        {
            var (chunkPos, blockPos) = LevelUtil.GetChunkPositionalData(blockPosition);
            var chunk = GetChunk(chunkPos);
            var blockData = chunk.GetBlockData(blockPos);
            return blockData;
        }

        public BlockState GetBlock(BlockPosition blockPosition)
        {
            var blockTile = GetBlockTile(blockPosition);
            return blockTile.BlockState;
        }

        public BlockTileData TryGetBlockTile(BlockPosition blockPosition, out bool isValid)
        {
            BlockTileData resultData = null;
            var (chunkPos, blockPos) = LevelUtil.GetChunkPositionalData(blockPosition);
            // Any exception from the chunk lookup or the block read is caught, which leaves null
            // and isValid false.
            try
            {
                var chunk = GetChunk(chunkPos);
                var blockData = chunk.GetBlockData(blockPos);
                resultData = blockData;
                isValid = true;
            }
            catch (Exception)
            {
                isValid = false;
            }
            return resultData;
        }

        public BlockObject GetBlockObject(BlockPosition blockPosition)
        {
            var (chunkPos, blockPos) = LevelUtil.GetChunkPositionalData(blockPosition);
            var chunk = GetChunk(chunkPos);
            // Only a chunk with a loaded object has BlockObjects. This method throws for an
            // unloaded chunk, while TryGetBlockObject returns null.
            if (!chunk.ChunkLoaded)
            {
                throw new ArgumentException($"Trying to get unloaded chunk object at block {blockPosition}");
            }
            var chunkObject = chunk.LoadedChunkObject;
            return chunkObject.GetBlock((BlockPosition)blockPos);
        }

        public BlockObject TryGetBlockObject(BlockPosition blockPosition)
        {
            var (chunkPos, blockPos) = LevelUtil.GetChunkPositionalData(blockPosition);
            var chunk = GetChunk(chunkPos);
            if (!chunk.ChunkLoaded)
            {
                return null;
            }
            return chunk.LoadedChunkObject.GetBlock((BlockPosition)blockPos);
        }

        public EntityData GetEntityAtBlock(BlockPosition blockPos)
        {
            var chunk = GetChunk(blockPos);
            var entity = chunk.GetEntityAtBlock(blockPos);
            return entity;
        }

        public (int x, int y) GetChunkPositionIndex(ChunkPosition chunkPos)
        {
            // Uses the same offset as GetChunk but is returned without a bounds check, so callers
            // such as SpatialCircleCollection test it against their own grid.
            return (chunkPos.x - originChunk.x, chunkPos.y - originChunk.y);
        }

        public bool IsPointInLevel(Vector2 point)
        {
            // The bounds are half-open. With originBlock (-64,-64) and opposite corner (64,64), x
            // = 63.9 is inside and x = 64 is not.
            return point.x >= originBlock.x && point.y >= originBlock.y && point.x < oppositeCornerBlock.x && point.y < oppositeCornerBlock.y;
        }

        public bool IsChunkInLevel(ChunkPosition chunkPosition)
        {
            return chunkPosition.x >= originChunk.x && chunkPosition.y >= originChunk.y && chunkPosition.x < oppositeCornerChunk.x && chunkPosition.y < oppositeCornerChunk.y;
        }

        public bool IsValidAndLoadedChunk(ChunkPosition chunkPosition)
        {
            // && short-circuits, so GetChunk only runs for chunks inside the level.
            return IsChunkInLevel(chunkPosition) && GetChunk(chunkPosition).Loaded;
        }

        public bool IsChunkUnloaded(ChunkPosition chunkPosition)
        {
            return IsChunkInLevel(chunkPosition) && !GetChunk(chunkPosition).Loaded;
        }

        public bool IsBlockPositionInLevel(BlockPosition blockPos)
        {
            return blockPos.x >= originBlock.x && blockPos.y >= originBlock.y && blockPos.x < oppositeCornerBlock.x && blockPos.y < oppositeCornerBlock.y;
        }
    } 
}
