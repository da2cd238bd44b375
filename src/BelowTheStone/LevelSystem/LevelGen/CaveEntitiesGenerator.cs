/*
 * Places entities in two passes that share one System.Random seeded from the level seed. Because
 * both passes draw from it, the number and order of draws decide every result. The first pass
 * visits each block and reads a biome from a random nearby block. Each uniform placement fires
 * with probability density², and creatures are held back within 16 units of the origin. The second
 * pass visits each 8x8 region and uses its centre block's biome for group spawns. In both passes,
 * placeable entities go through TrySpawnPlacedEntity, and other entities need dry air.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

namespace BelowTheStone.LevelSystem.LevelGen
{
    public class CaveEntitiesGenerator : GenerationLayer
    {
        public override string GenerationName => "Cave Entities";

        public override void GenerateLayer(Level level, int seed) {
            System.Random rand = new System.Random(seed);
            foreach (var block in LevelUtil.IterateLevel(level)) {
                BlockTileData tile = level.GetTile(block);

                // a wall tile goes on: wall-placed entities are placed on its exposed faces
                if (tile.BlockState.IsAir && !IsTileSafeForEntityPlacement(tile))
                    continue;

                // Reading the biome from a random block up to one step away blends the spawn
                // tables where two biomes meet.
                var biome = ChooseBiome(level, tile.Biome, block, rand);
                for (int i = 0; i < biome.UniformEntityPlacements.Count; i++) {
                    var placementInfo = biome.EntitySpawnData.UniformEntityPlacements[i];

                    var density = placementInfo.PlacementDensity;
                    // Squaring the density lowers small values strongly: a density of 0.5 gives a
                    // 0.25 chance, and 0.1 gives 0.01.
                    density *= density;

                    if ((float)rand.NextDouble() < density) {
                        // The jitter of ±0.4 keeps the spawn point inside its block. The two draws
                        // happen even if nothing spawns afterwards, which moves the shared random
                        // sequence forward.
                        var spawnPos = block.BlockCenterPosition + new Vector2(
                            MathUtil.Remap((float)rand.NextDouble(), 0f, 1f, -0.4f, 0.4f),
                            MathUtil.Remap((float)rand.NextDouble(), 0f, 1f, -0.4f, 0.4f));

                        var entotype = biome.UniformEntityPlacements[i].Pick(rand);

                        if (entotype != null) {

                            // Creature types picked near the origin are skipped. The loop then
                            // moves on to the next placement entry.
                            if (entotype is CreatureEntityType &&
                                block.BlockCenterPosition.magnitude < 16) {
                                continue;
                            }

                            // The `as` result is non-null only for PlaceableEntityType, so this
                            // works as a type test that also binds ent.
                            if (entotype as PlaceableEntityType is var ent && ent != null) {
                                TrySpawnPlacedEntity(level, rand, block, tile, ent);
                            }
                            else if (IsTileSafeForEntityPlacement(tile)) {
                                LevelUtil.CreateEntity(entotype, spawnPos);
                            }
                        }
                    }
                }

            }

            // Regions are 8x8 blocks. A region whose centre block lies within 16 units of the
            // origin gets no groups at all.
            foreach (var blockRect in LevelUtil.IterateLevelWithRegions(level, new Vector2Int(8, 8))) {
                var block = blockRect.CenterBlock;

                if (block.BlockCenterPosition.magnitude < 16)
                    continue;

                
                BlockTileData tile = level.GetTile(block);
                var biome = tile.Biome;

                #region Grouped Entity Spawns
                for (int i = 0; i < biome.GroupedEntityPlacements.Count; i++) {
                    var placementInfo = biome.EntitySpawnData.GroupedEntityPlacements[i];

                    var density = placementInfo.PlacementDensity;
                    density *= density;

                    float groupSpawnRand = (float)rand.NextDouble();

                    // Both sides are squares of values that are not negative, so r² < d² holds
                    // exactly when r < d. The chance is therefore density itself, for example 0.3
                    // for a density of 0.3.
                    if (groupSpawnRand * groupSpawnRand < density) {
                        var grouperInfo = biome.GroupedEntityPlacements[i].Pick(rand);

                        // The upper bound is exclusive, so the +1 makes RandomGroupSize.y
                        // reachable. For example, (2, 4) yields 2, 3 or 4 members.
                        int spawnAmount = rand.Next(grouperInfo.RandomGroupSize.x, grouperInfo.RandomGroupSize.y + 1);

                        for (int j = 0; j < spawnAmount; j++) {

                            // Members land in the 3x3 blocks at the region's start corner, offset
                            // 0 to 2 on each axis. Several members can land on the same block.
                            var spawnBlock = blockRect.startBlock + new BlockPosition(
                                rand.Next(3),
                                rand.Next(3));

                            var spawnTile = level.GetTile(spawnBlock);
                            if (spawnTile.BlockState.IsAir && !IsTileSafeForEntityPlacement(spawnTile))
                                continue;


                            var spawnPosition = spawnBlock.BlockCenterPosition;

                            var entType = grouperInfo.GetEntityType(rand.Next(grouperInfo.TotalEntityTypes));
                            if (entType != null) {

                                if (entType as PlaceableEntityType is var ent && ent != null) {
                                    TrySpawnPlacedEntity(level, rand, spawnBlock, spawnTile, ent);
                                }
                                else if (IsTileSafeForEntityPlacement(spawnTile)) {
                                    LevelUtil.CreateEntity(entType, spawnPosition);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// A tile is suitable only when it is air and holds no water.
        /// </summary>
        private static bool IsTileSafeForEntityPlacement(BlockTileData tile) {
            return tile.BlockState.IsAir &&
                        tile.WaterTile == null;
        }

        /// <summary>
        /// Floor placement needs air, wall placement needs a solid block, and Both accepts either.
        /// Water blocks the spawn unless the type allows it. On air, the entity goes to the block
        /// centre, jittered unless SnapToGrid is set. On a solid block, one entity is created per
        /// exposed face, at the block centre, each carrying that face's normal.
        /// </summary>
        private static void TrySpawnPlacedEntity(Level level, System.Random rand, BlockPosition block, BlockTileData tile, PlaceableEntityType entType) {
            if (entType != null) {
                bool canSpawn = false;

                if (entType.PlaceableZone == PlaceableZone.Floor || entType.PlaceableZone == PlaceableZone.Both) {
                    if (tile.BlockState.IsAir) {
                        canSpawn = true;
                    }
                }

                if (entType.PlaceableZone == PlaceableZone.Wall || entType.PlaceableZone == PlaceableZone.Both) {
                    if (!tile.BlockState.IsAir) {
                        canSpawn = true;
                    }
                }

                if (tile.WaterTile != null && !entType.AllowPlaceInWater) {
                    canSpawn = false;
                }

                if (canSpawn) {
                    Vector2 center = (Vector2)block.Position + new Vector2(0.5f, 0.5f);
                    Vector2 spawnPosition = center;
                    if (tile.BlockState.IsAir) {
                        if (!entType.SnapToGrid) {
                            spawnPosition = center + new Vector2(
                                MathUtil.Remap((float)rand.NextDouble(), 0f, 1f, -0.4f, 0.4f),
                                MathUtil.Remap((float)rand.NextDouble(), 0f, 1f, -0.4f, 0.4f));
                        }


                        LevelUtil.CreateEntity(entType, spawnPosition);


                    }
                    else {
                        Vector2[] exposedFaces;

                        // Uses the live block object's faces when one exists. Otherwise the faces
                        // are worked out from the wall tile ID that TileRuler computes for this
                        // position.
                        if (level.levelGrid.TryGetBlockObject(block) != null)
                        {
                            exposedFaces = level.levelGrid.GetBlockObject(block).GetExposedFaces();
                        }
                        else
                        {
                            exposedFaces = BelowTheStone.Tiles.TileUtil.GetExposedFaces(BelowTheStone.Tiles.TileRuler.DetermineWallTileData(block, level.levelGrid).tileID);
                        }

                        var exposedFacesList = new List<Vector2>(exposedFaces);
                        
                        if (entType.FillFacesRandomly && exposedFacesList.Count > 1) {
                            // Removes k faces, with k drawn from 0 to Count - 2, so at least two
                            // faces always remain. For example, 4 faces leave 4, 3 or 2.
                            for (int i = rand.Next(0, exposedFacesList.Count - 1); i > 0; i--) {
                                var elemIdx = rand.Next(0, exposedFacesList.Count);
                                exposedFacesList.RemoveAt(elemIdx);
                            }
                        }

                        foreach (Vector2 exposedFace in exposedFacesList) {
                            // Each face gets a new table, so every spawned entity receives its own
                            // normal.
                            DataTable exposedFaceData = new DataTable();

                            exposedFaceData.Add("surface_normal", new PlacedSurfaceNormal(exposedFace));

                            LevelUtil.CreateEntity(entType, spawnPosition, exposedFaceData);
                        }
                    }
                }
            }
        }

        private BiomeType ChooseBiome(Level level, BiomeType startBiome, BlockPosition blockPosition, System.Random rand) {

            // Next(-1, 2) yields -1, 0 or 1, so the biome is taken from a block in the 3x3
            // neighbourhood. If the offset leaves the level, the block's own tile biome is used.
            var offsetPos = new BlockPosition(rand.Next(-1, 2), rand.Next(-1, 2));
            var newPos = blockPosition + offsetPos;

            if (level.levelGrid.IsBlockPositionInLevel(newPos)) {
                return level.GetTile(newPos).Biome;
            }
            return level.GetTile(blockPosition).Biome;
        }
    }
}
