/*
 * Marks blocks as water where 3D simplex noise, sampled at block position × 0.03 with a seed
 * fraction as z, lies between 0.4 and 0.9. The water tile type is fetched from the database once,
 * before the loop, and the same value is reused for every block.
 */
using BelowTheStone.NewDatabase;
using Unity.Mathematics;
using UnityEngine;
using static Unity.Mathematics.math;
using static Unity.Mathematics.noise;

namespace BelowTheStone.LevelSystem.LevelGen
{
	public class PondGenerator : GenerationLayer
	{
		public override string GenerationName => "Pond Generator";


		public override void GenerateLayer(Level level, int seed) {
			float seedFrac = seed / 65535f;

			Progress = 0;
			uint blocksProcessed = 0;
			uint totalBlocks = (uint)(level.levelGrid.levelSizeInBlocks * level.levelGrid.levelSizeInBlocks);
			var water = (FloorTileType)SODatabase.FindFirstDatabase().Get("FloorTile", "air");
			foreach (var block in LevelUtil.IterateLevel(level)) {
				float2 bpos = float2(block.x, block.y);

				BlockTileData tileData = level.GetTile(block);

				BiomeType biomeData = tileData.Biome;

				// At a scale of 0.03, moving about 33 blocks shifts the noise input by 1, so the
				// wet regions are blobs tens of blocks wide.
				float noise = snoise(float3(bpos * 0.03f, seedFrac));

				// Blocks where the noise is above 0.9 stay dry, so the highest peaks leave dry
				// spots inside a pond.
				if (noise > 0.4f && noise < 0.9f) {
					tileData.WaterTile = water;
				}

				blocksProcessed++;
				Progress = (float)blocksProcessed / (float)totalBlocks;
			}
		}
	}
}
