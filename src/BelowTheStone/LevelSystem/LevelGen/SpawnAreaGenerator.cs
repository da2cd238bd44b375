/*
 * Opens an irregular clearing around the origin inside the square from -12 to 11 on each axis. For
 * each block, classic Perlin noise of its angle and the seed gives a radius between 4 and 12.
 * Blocks closer to the origin than that radius become air and lose any water. This pass does not
 * update Progress.
 */
using UnityEngine;
using Unity.Mathematics;
using static Unity.Mathematics.math;
using BelowTheStone.Tiles;

namespace BelowTheStone.LevelSystem.LevelGen
{
    public class SpawnAreaGenerator : GenerationLayer
    {
        public override string GenerationName => "Spawn Area";


        public override void GenerateLayer(Level level, int seed) {
            int radius = 12;
            float seedFrac = seed / 99999f;

            for (int y = -radius; y < radius; y++) {
                for (int x = -radius; x < radius; x++) {
                    float2 pos = float2(x, y);

                    // The radius is tied to the angle rather than the position, so all blocks in
                    // one direction share the same boundary distance.
                    float theta = math.atan2(y, x) * math.PI * 2;

                    // The noise range -1..1 maps to a radius of 4..12. For example, a noise value
                    // of 0 gives a radius of 8.
                    float noiseRadius = math.remap(-1, 1, 4, radius, noise.cnoise(math.float2(theta/2, seedFrac)));

                    if (math.distance(pos, float2(0)) < noiseRadius) {
                        var block = level.GetTile(new BlockPosition(x,y));

                        block.BlockState.SetAir();
                        block.WaterTile = null;
                    }
                }
            }
        }
    }
}
