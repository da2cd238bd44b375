/*
 * Stamps premade level structures into the level. Every chunk whose x and y positions are both
 * multiples of 12 is a candidate. A random generator seeded from that chunk's hash and the level
 * seed gives it a 50% chance and then picks one structure from the list. The same seed therefore
 * places the same structures in the same spots. The chosen structure's blocks and floors overwrite
 * tiles from the chunk's origin block, and its entities are spawned at offsets from that origin.
 */
using BelowTheStone.Util;
using BelowTheStone.LevelSystem.Structures;
using BelowTheStone.LevelSystem.LevelGen;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

namespace BelowTheStone.LevelSystem.LevelGen
{
    public class BasicCaveStructuresGenerator : GenerationLayer
    {
        public override string GenerationName => "Basic Structure Generator";

        public LevelStructure testStructure;

        public List<LevelStructure> levelStructureList;

        public override void GenerateLayer(Level level, int seed)
        {

            var chunkGrid = level.levelGrid.ChunkData;
            Progress = 0;

            uint cellDone = 0;
            // The total is levelSizeInChunks squared, while the loop runs over the chunk grid's
            // width and height. Progress ends at 1 only when these two counts match.
            uint totalCells = (uint)(level.levelGrid.levelSizeInChunks * level.levelGrid.levelSizeInChunks);

            for (int y = 0; y < chunkGrid.Height; y++)
            {
                for (int x = 0; x < chunkGrid.Width; x++)
                {
                    // does this match the spawn condition
                    var chunk = chunkGrid[x,y];
                    var ChunkPos = chunk.ChunkPosition.Position;

                    // C# % keeps the sign, so negative multiples also pass. For example, chunk
                    // (24, -12) gives remainders 0 and 0 and qualifies, but (6, 0) does not.
                    if(ChunkPos.x % 12 == 0 && ChunkPos.y % 12 == 0)
                    {
                        var hash = ChunkUtil.GetChunkHash(chunk, seed);
                        var rand = new Unity.Mathematics.Random(hash);

                        if (rand.NextFloat() < 0.5f)
                        {
                            // NextInt(n) returns a value from 0 up to n - 1, so any structure in
                            // the list can be picked.
                            var strucInd = rand.NextInt(levelStructureList.Count);
                            GenerateDungeon(level, levelStructureList[strucInd], chunk.OriginBlock);
                        }
                    }

                    cellDone++;
                    Progress = (float)cellDone / (float)totalCells;
                }
            }
        }

        /// <summary>
        /// Writes the structure cell by cell at startPos plus the local (x, y). Cells that fall
        /// outside the level are skipped, so a structure near an edge is clipped. Water is removed
        /// from every cell inside the level, even where the structure has no block or floor. A null
        /// block or floor keeps the existing content.
        /// </summary>
        private void GenerateDungeon(Level level, LevelStructure selectedStructure, BlockPosition startPos) {

            var dim = selectedStructure.Dimensions;
            for (int y = 0; y < dim.y; y++) {
                for (int x = 0; x < dim.x; x++) {
                    var cord = new Vector2Int(x, y);
                    var blockPos = new BlockPosition(x, y) + startPos;

                    if (level.levelGrid.IsBlockPositionInLevel(blockPos)) {
                        var bt = level.GetTile(blockPos);

                        bt.WaterTile = null;

                        var blockType = selectedStructure.GetBlock(cord);
                        if (blockType != null) {
                            bt.BlockState.SetBlock(blockType);
                            // Setting a block from the structure also removes any ore the tile
                            // had, so ore does not show through the structure's walls.
                            bt.BlockState.SetOre(null);
                        }

                        var floorType = selectedStructure.GetFloorTile(cord);
                        if (floorType != null) {
                            bt.FloorTile = floorType;
                        }
                    }
                }
            }


            for (int i = 0; i < selectedStructure.EntitySpawns.Count; i++) {
                var entityPlacementInfo = selectedStructure.EntitySpawns[i];

                if (entityPlacementInfo.entity != null) {
                    // Entity offsets are measured from the centre of the origin block, not its
                    // corner. Spawns that land outside the level are dropped.
                    var pos = startPos.BlockCenterPosition + (Vector2)entityPlacementInfo.strucLocalPosition;
                    if (level.IsPointInLevel(pos)) {
                        LevelUtil.CreateEntity(entityPlacementInfo.entity, pos, null);
                    }
                }
            }
        }
    }
}
