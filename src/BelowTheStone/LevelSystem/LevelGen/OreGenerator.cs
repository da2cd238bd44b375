/*
 * Places ores in blocks. The level is divided into 8x8-block cells, and each cell has its own
 * random generator seeded from its cell index. A gate based on distance from the centre decides
 * whether the cell gets ore at all. If it passes, each main ore has a bell-curve chance to place a
 * disc of 0.5 to 1.5 blocks radius at a random point in the cell. There is also a 30% chance of a
 * disc of a secondary ore. A later SetOre replaces an earlier one, so list order matters where
 * discs overlap. Separately, each block has a 0.2% chance of the weak-wall modifier, which
 * overrides any ore.
 */
using Databases = BelowTheStone.Databases;
using BelowTheStone.LevelSystem;
using System.Collections.Generic;
using UnityEngine;
using static Unity.Mathematics.math;

using Unity.Mathematics;
using static NoiseEx;

using System.Linq;
using BelowTheStone.Tiles;

namespace BelowTheStone.LevelSystem.LevelGen
{
    public class OreGenerator : GenerationLayer
    {
        public override string GenerationName => "Main Ore Layer";

        /// <summary>
        /// Its name shadows LevelSystem.OreSpawnData, which is why the other type is written with
        /// its full namespace.
        /// </summary>
        private struct OreSpawnData
        {
            public OreType ore;
            public float offset;
            public float width;
            public float scale;

            public OreSpawnData(OreType ore, float offset, float width, float scale)
            {
                this.ore = ore;
                this.offset = offset;
                this.width = width;
                this.scale = scale;
            }
        }

        private List<OreSpawnData> oreSpawns;


        private List<BelowTheStone.LevelSystem.OreSpawnData> mainOreSpawnData;

        private List<OreType> secondaryOreSpawns;

        private OreType weakWallModifier;



        /// <summary>
        /// The ores are looked up by name while the object is being constructed, so the ore
        /// database must already be loaded at that point.
        /// </summary>
        public OreGenerator()
        {
            var mainOreSpawns = new List<OreSpawnData>
            {
                new OreSpawnData(Databases.Ores.GetOre("coal_ore"), 0f, 0.3f, 1f),
                new OreSpawnData(Databases.Ores.GetOre("tin_ore"), 0.3f, 0.35f, 0.9f),
                new OreSpawnData(Databases.Ores.GetOre("copper_ore"), 0.55f, 0.5f, 0.8f),
                new OreSpawnData(Databases.Ores.GetOre("iron_ore"), 0.9f, 0.6f, 0.6f),

            };
            oreSpawns = mainOreSpawns;


            var secondaryOreSpawns = new List<OreType>
            {
                Databases.Ores.GetOre("fossil_ore"),
                Databases.Ores.GetOre("amethyst_ore"),
                Databases.Ores.GetOre("lead_ore"),
            };
            this.secondaryOreSpawns = secondaryOreSpawns;

            this.weakWallModifier = Databases.Ores.GetOre("weak_wall_modifier");
        }



        public override void GenerateLayer(Level level, int seed) {
            Progress = 0;


            // Copying the list lets the mission entries be added without changing the cave layer's
            // own data.
            mainOreSpawnData = new List<BelowTheStone.LevelSystem.OreSpawnData>(parentGenerator.CaveLayerToGenerate.MainOreSpawnData);

            uint blocksProcessed = 0;
            uint totalBlocks = (uint)(level.levelGrid.levelSizeInBlocks * level.levelGrid.levelSizeInBlocks);

            for (int i = 0; i < Game.SessionData.CurrentMissions.Count; i++)
            {
                var mission = Game.SessionData.CurrentMissions[i];

                if (mission.MissionInfo is BelowTheStone.Missions.CollectMissionInfo collectMission)
                {
                    if(collectMission.ItemToCollect.CollectionMissionItem)
                    {
                        // Each mission item gets a fixed curve: offset 0.5, width 0.5 and scale
                        // 0.3.
                        mainOreSpawnData.Add(new BelowTheStone.LevelSystem.OreSpawnData(Databases.Ores.GetOre(collectMission.ItemToCollect.NameID), 0.5f, 0.5f, 0.3f));
                    }
                    
                }
            }



            foreach (var block in LevelUtil.IterateLevel(level))
            {
                #region Main OreType
                BlockTileData tileData = level.GetTile(block);

                // The z value is seed / int.MaxValue, which lies within [-1, 1]. It only changes
                // the hashes, not the position.
                float3 bpos3 = math.float3(
                x: (int)block.x,
                y: (int)block.y,
                z: seed / (float)(int.MaxValue));

                var bpos = bpos3.xy;

                float2 bposTransformed = bpos / 8;
                float2 bposFrac = frac(bposTransformed);

                // Example: block (13, 5) divided by 8 is (1.625, 0.625), which gives cell (1, 0)
                // and fraction (0.625, 0.625). Every block in that cell hashes the same pos, so
                // they all draw the same discs.
                float3 pos = float3(floor(bposTransformed), bpos3.z);

                // A block half the level size from the origin gets a distance of 1.
                float distToCenter = length(bpos) / level.levelGrid.levelSizeInBlocks * 2;

                var randGen = new Unity.Mathematics.Random(hash(bpos3));

                int numberofspawns = 1;


                for (int j = 0; j < numberofspawns; j++)
                {
                    uint hashSubSpawn = hash(pos) + (uint)j;
                    randGen = new Unity.Mathematics.Random(hashSubSpawn);

                    // super simple method to just add ores in a cave system for demo
                    if (randGen.NextFloat() > OreDistributionFunction(3, 0, 1, distToCenter))
                        continue;

                    for (int i = 0; i < mainOreSpawnData.Count; i++)
                    {
                        var ore = mainOreSpawnData[i];
                        if (randGen.NextFloat() < OreDistributionFunction(ore.width, ore.offset, ore.scale, distToCenter))
                        {
                            float radius = randGen.NextFloat(0.5f, 1.5f);
                            float2 delta = randGen.NextFloat2(float2(0f), float2(1f));

                            // Dividing by 8 turns the radius in blocks into a fraction of the
                            // cell. For example, a radius of 1 gives 0.125, which is a disc one
                            // block in radius.
                            if (length(bposFrac - delta) < radius / 8)
                                tileData.BlockState.SetOre(ore.ore);
                        }
                    }

                    // These draws come after the main-ore draws in the same sequence, so changing
                    // the number of main ores changes where secondary ores appear.
                    if (randGen.NextFloat() < 0.3f)
                    {
                        int rarityTypes = randGen.NextInt(secondaryOreSpawns.Count);
                        float radius = randGen.NextFloat(0.5f, 1f);
                        float2 delta = randGen.NextFloat2(float2(0f), float2(1f));

                        if (length(bposFrac - delta) < radius / 8)
                        {
                            tileData.BlockState.SetOre(secondaryOreSpawns[rarityTypes]);
                        }
                    }
                }
                
                // Reseeding from the block's own hash makes the weak-wall choice separate for each
                // block rather than shared by the cell.
                randGen = new Unity.Mathematics.Random(hash(bpos3));
                if (randGen.NextFloat() < 0.002)
                {
                        tileData.BlockState.SetOre(weakWallModifier);
                }


                #endregion
                blocksProcessed++;
                Progress = (float)blocksProcessed / (float)totalBlocks;
            }
        }

        /// <summary>
        /// Returns null when the gate draw fails. Otherwise it does a weighted pick over
        /// mainOreSpawnData, so it is only valid after GenerateLayer has filled that list. Example
        /// with weights 0.2 and 0.6 and a draw of 0.5: 0.5 exceeds 0.2, leaving 0.3, which is ≤
        /// 0.6, so the second ore is chosen.
        /// </summary>
        public OreType PickOre(float distanceToCenter, Unity.Mathematics.Random rand)
        {
            OreType oreType = null;

            if (rand.NextFloat() > OreDistributionFunction(1, 0, 1, distanceToCenter))
                return oreType;

            float totalWeight = 0;
            for (int i = 0; i < mainOreSpawnData.Count; i++)
            {
                var ore = mainOreSpawnData[i];

                totalWeight += OreDistributionFunction(ore.width, ore.offset, ore.scale, distanceToCenter);
            }

            float rVal = rand.NextFloat(totalWeight);

            for (int i = 0; i < mainOreSpawnData.Count; i++)
            {
                var ore = mainOreSpawnData[i];
                float weight = OreDistributionFunction(ore.width, ore.offset, ore.scale, distanceToCenter);

                if (rVal <= weight)
                {
                    oreType = ore.ore;
                    break;
                }

                rVal -= weight;

            }

            return oreType;
        }
        /// <summary>
        /// The 0.01 floor gives every ore a small chance of 0.01 × scale even far from its offset.
        /// Example with width 0.3, offset 0 and scale 1 at x = 0.075: the curve input is 0.25, the
        /// curve gives 0.875, and the result is 0.87625.
        /// </summary>
        public float OreDistributionFunction(float width, float offset, float scale, float x)
        {
            x = (x - offset) / width;

            var sample = (QuadraticBellCurve(x) * 0.99f + 0.01f) * scale;

            return sample;
        }

        /// <summary>
        /// Computes 3 / (x² + x³ + 3). It gives 1 at x = 0 and 0.6 at x = 1.
        /// </summary>
        public float BellCurveApproximation(float x)
        {
            float n = 3.0f;
            float calc = x * x;

            return n / (calc + (calc * x) + n);
        }

        /// <summary>
        /// Returns 1 - 2x² for |x| &lt; 0.5, 2(|x| - 1)² up to |x| = 1, and 0 beyond. Both pieces
        /// give 0.5 at |x| = 0.5, so the curve has no jump there.
        /// </summary>
        public float QuadraticBellCurve(float x)
        {
            x = abs(x);

            if (x > 1)
                return 0;

            if (x < 0.5f)
                return (-2.0f * (x * x)) + 1.0f;

            x -= 1.0f;
            return 2 * x * x;
        }
    }
}
