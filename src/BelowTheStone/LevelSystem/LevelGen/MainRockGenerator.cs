/*
 * Fills every block with its biome's main block and that block's floor, so every tile must already
 * have a biome when this runs.
 */
using UnityEngine;

namespace BelowTheStone.LevelSystem.LevelGen
{
    public class MainRockGenerator : GenerationLayer
    {
        public override string GenerationName => "Main Rock Layer";


        public override void GenerateLayer(Level level, int seed) {
            Progress = 0;

            uint blocksProcessed = 0;
            uint totalBlocks = (uint)(level.levelGrid.levelSizeInBlocks * level.levelGrid.levelSizeInBlocks);

            foreach (var block in LevelUtil.IterateLevel(level))
            {
                BlockTileData tileData = level.GetTile(block);
                BiomeType biomeData = tileData.Biome;

                // This overwrites whatever block the tile held before, so any carving done earlier
                // would be lost.
                tileData.BlockState.SetBlock(biomeData.MainBlock);
                tileData.FloorTile = biomeData.MainBlock.FloorTile;

                blocksProcessed++;
                Progress = blocksProcessed / (float)totalBlocks;
            }
        }
    }
}
