/*
 * Assigns a biome to every block, processing the blocks in parallel. Each block position is
 * divided by 72, distorted with simplex noise and placed in a Voronoi cell. The cell's distance
 * from the level centre, together with a random generator seeded from the cell, picks a biome from
 * the cave layer's list, so all blocks in a cell share one biome. Setting debugBiome skips all of
 * this and forces that biome everywhere. Progress is counted with Interlocked because blocks
 * finish on several threads at once.
 */
using Noise;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity.Mathematics;
using UnityEngine;

using static Unity.Mathematics.math;
using static NoiseEx;
using Databases = BelowTheStone.Databases;

namespace BelowTheStone.LevelSystem.LevelGen
{
	public class BiomeGenerator : GenerationLayer
	{
		string singleBiomeName = "dead_dirt";

		private float biomeGlobalScale = 72f;

		private List<BiomeGenerationInfo> biomeGenList;

		public BiomeType debugBiome;

		public override string GenerationName => "Biome Data";

		public override void GenerateLayer(Level level, int seed) {
			float seedFrac = seed / 10f;

			var biome = Databases.Biomes.GetBiome(singleBiomeName);

			biomeGenList = parentGenerator.CaveLayerToGenerate.Biomes;

			Progress = 0;

			int blocksProcessed = 0;
			uint totalBlocks = (uint)(level.levelGrid.levelSizeInBlocks * level.levelGrid.levelSizeInBlocks);


			Parallel.ForEach(LevelUtil.IterateLevel(level),
			(block) => {
				BiomeType block_biome = null;
				if (debugBiome == null) // player has not selected a biome through the debug menu
				{
					var bpos = float2(
					x: (int)block.x / biomeGlobalScale,
					y: (int)block.y / biomeGlobalScale);

					// The generator is rebuilt from the seed for every block. This gives each
					// block, on any thread, the same distortion offset and Voronoi parameter,
					// which keeps the cells consistent across the level.
					var rand = new Unity.Mathematics.Random((uint)seed);

					var dist = snoiseDistortion(bpos, 0.55f, 0.7f, rand.NextFloat2(new float2(0x4000)));

					var distCellPoint = voronoi3(bpos + dist, rand.NextFloat(0x4000));
					// Example: cell (1, 0) in a 512-block level gives length((2, 1) × 72) ≈ 161,
					// and 161 / 512 × 2 ≈ 0.63.
					float distToCenter = length((distCellPoint.cell + float2(1)) * biomeGlobalScale) / level.levelGrid.levelSizeInBlocks * 2;

					// Seeding from the cell's hash makes every block in a cell draw the same
					// numbers in PickBiome, so the whole cell gets one biome.
					rand = new Unity.Mathematics.Random(hash(float3(distCellPoint.cell, rand.NextFloat(0x4000))));

					block_biome = PickBiome(distToCenter, rand);
				}
				else {
					block_biome = debugBiome;
				}

				level.GetTile(block).SetBiome(block_biome);

				int processed = Interlocked.Increment(ref blocksProcessed);
				Progress = (float)processed / (float)totalBlocks;
			});
		}

		/// <summary>
		/// Starts from one of the first two entries, or from entry 0 if the list has only one. It
		/// then makes Count + 1 random draws, and each draw is accepted with its bell-curve chance.
		/// The last accepted biome wins. The loop stops early once the accepted chances add up to
		/// more than 1.
		/// </summary>
		private BiomeType PickBiome(float distanceToCenter, Unity.Mathematics.Random rand) {
			int fromBiome = min(rand.NextInt(2), biomeGenList.Count - 1);
			BiomeType biome = biomeGenList[fromBiome].biome;

			int loopRun = biomeGenList.Count;

			float totalChance = 0f;

			while (loopRun >= 0) {
				BiomeGenerationInfo possibleBiome = biomeGenList[rand.NextInt(biomeGenList.Count)];

				float chance = BellCurve(distanceToCenter, possibleBiome.width, possibleBiome.offset, possibleBiome.scale);

				float rValue = rand.NextFloat();

				if (rValue < chance) {
					totalChance += chance;
					biome = possibleBiome.biome;

					if (totalChance > 1f) {
						break;
					}
				}
				loopRun--;
			}

			return biome;
		}

		private float BellCurve(float x, float width, float offset, float height) {
			return BellCurve((x - offset) / width, 1f) * height;
		}

		/// <summary>
		/// Doubles x and returns max(1 - x², 0) raised to power, so the result is nonzero only when
		/// |x| &lt; 0.5. Example with power 1: x = 0.25 becomes 0.5, giving 0.75.
		/// </summary>
		private float BellCurve(float x, float power = 2) {
			x = x + x;

			x = max(-(x * x) + 1, 0);

			return pow(x, power);
		}
	}
}
