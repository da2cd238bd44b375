/*
 * Carves caves by making blocks air wherever 6-octave simplex noise, remapped to 0..1, falls in
 * the narrow band 0.46 to 0.54. The noise is sampled at block position / 52, with a seed fraction
 * as the z coordinate. Only blocks near the noise's middle contour are carved, which produces
 * thin, winding tunnels.
 */
using Noise;
using Unity.Mathematics;
using UnityEngine;

namespace BelowTheStone.LevelSystem.LevelGen
{
    public class CaveGenerator : GenerationLayer
    {
        public override string GenerationName => "Caves";


        public override void GenerateLayer(Level level, int seed) {


            float seedFrac = seed / 10000f;

            var noiseFunc = new System.Func<float3, float>(Noise.Simplex.Noise);
            Progress = 0;

            uint blocksProcessed = 0;
            uint totalBlocks = (uint)(level.levelGrid.levelSizeInBlocks * level.levelGrid.levelSizeInBlocks);

            foreach (var block in LevelUtil.IterateLevel(level))
            {


                float caveNoiseValue = NoiseEx.octaves(math.float3(block.x, block.y, seedFrac) / 52, 6, 0.45f, noiseFunc);
                caveNoiseValue = math.remap(-1, 1, 0, 1, caveNoiseValue);

                // The band is 0.46 to 0.54 in remapped units, which is -0.08 to 0.08 in raw noise.
                // For example, raw 0.1 remaps to 0.55 and stays solid, while raw -0.05 remaps to
                // 0.475 and is carved.
                if (caveNoiseValue > 0.46f && caveNoiseValue < 0.54f)
                {
                    level.GetBlockState(block).SetAir();

                }

                blocksProcessed++;
                Progress = (float)blocksProcessed / (float)totalBlocks;
            }

        }
    }
}
