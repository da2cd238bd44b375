/*
 * Static helpers for 8×8-block chunks: they list a chunk's local block coordinates, derive a
 * repeatable hash from a chunk's position and a seed, turn chunk-local offsets into world
 * positions, and fetch a block object only from chunks currently in ChunkManager.LoadedChunks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using Unity.Mathematics;
using static Unity.Mathematics.math;
using Random = Unity.Mathematics.Random;

using BelowTheStone.LevelSystem.LevelGen;

namespace BelowTheStone.LevelSystem
{
    public static class ChunkUtil
    {
        // iterate chunk 'blocks' local positions
        public static IEnumerable<BlockPosition> IterateChunkLocal()
        {
            // The order is row by row, with y outer and x inner: (0,0), (1,0) … (7,0), (0,1) … for
            // 64 positions in all.
            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    yield return new BlockPosition(x, y);
                }
            }
        }

        // get chunk unique | hash| -> usefull for random seed based upon chunk position
        public static uint GetChunkHash(Chunk chunk, int seed = 0)
        {
            // An equal chunk position and seed always give an equal hash, so randomness seeded per
            // chunk repeats from run to run.
            var chunkPos = chunk.ChunkPosition;

            // this is a hash combining: chunk x and y and some other seed
            return hash(int3(chunkPos.x, chunkPos.y, seed));
        }

        public static Vector2Int GetWorldPositionFromChunk(Chunk chunk, Vector2Int chunkLocalPosition)
        {
            return chunk.ChunkPosition.WorldPosition + chunkLocalPosition;
        } 

        public static BlockObject GetBlockObjectFromChunkManager(BlockPosition blockPosition)
        {
            var (offsetChunk, offsetBlock) = LevelUtil.GetChunkPositionalData(blockPosition);

            // A chunk missing from LoadedChunks gives null. For example, block (-1,5) splits into
            // chunk (-1,0) and local (7,5).
            var exists = ChunkManager.LoadedChunks.TryGetValue(offsetChunk, out var chunk);
            if (exists)
            {
                return chunk.GetBlock((BlockPosition)offsetBlock);
            }

            return null;
        }
    } 
}
