/*
 * Checks cave generation end to end. A fresh level has every tile filled and a dry, walkable spawn
 * area, and the same seed gives the same tiles while another seed does not. A biome's wall-only
 * entity must land on solid tiles and carry a surface normal. A structure is written into a large
 * level, but not into a region that starts outside it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelowTheStone.LevelSystem;
using BelowTheStone.LevelSystem.Structures;
using BelowTheStone.Util;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class GenerationTests : LevelTest
    {
        /// <summary>
        /// Fingerprints the level with three characters per tile, in iteration order: the block's
        /// first NameID letter, the ore's first letter or '-', and 'w' or '.' for water. A
        /// dead_dirt tile with coal and water reads "dcw".
        /// </summary>
        private static string Snapshot(Level level)
        {
            var sb = new StringBuilder();
            foreach (BlockPosition p in LevelUtil.IterateLevel(level))
            {
                BlockTileData t = level.GetTile(p);
                sb.Append(t.BlockState.BlockData.NameID[0]).Append(t.BlockState.OreData?.NameID[0] ?? '-').Append(t.WaterTile != null ? 'w' : '.');
            }
            return sb.ToString();
        }

        [Fact]
        public void CreateAndGenerateFreshLevel_RunsEveryLayerAtTheSizeFromStreamingAssets()
        {
            OreType coal = LevelContent.Get<OreType>("coal_ore");
            CaveLayer layer = Layer(coal);

            // 8 chunks of 8 blocks make a 64 × 64 level, hence 64 chunk records and 4096 tiles.
            Level level = Generate(layer, 8, 12345);

            Assert.True(LevelManager.levelIsGenerated);
            Assert.Equal(8, level.levelGrid.levelSizeInChunks);
            Assert.Equal(64, level.levelGrid.ChunkData.Count());
            var tiles = LevelUtil.IterateLevel(level).Select(p => (p, t: level.GetTile(p))).ToList();
            Assert.Equal(64 * 64, tiles.Count);
            Assert.All(tiles, x => Assert.NotNull(x.t.Biome));
            Assert.All(tiles, x => Assert.NotNull(x.t.BlockState.BlockData));
            Assert.All(tiles, x => Assert.NotNull(x.t.FloorTile));
            Assert.Contains(tiles, x => x.t.BlockState.OreData == coal);
            Assert.Contains(tiles, x => x.t.WaterTile != null);
            // Air farther than 14 blocks from the origin shows that caves were carved outside the
            // cleared spawn area.
            Assert.Contains(tiles, x => x.t.BlockState.IsAir && ((UnityEngine.Vector2)x.p.Position).magnitude > 14);
            Assert.Contains(tiles, x => !x.t.BlockState.IsAir);
            // the spawn disc: air without water around the origin, and walkable
            for (int x = -3; x <= 3; x++)
            {
                for (int y = -3; y <= 3; y++)
                {
                    BlockTileData t = level.GetTile(new BlockPosition(x, y));
                    Assert.True(t.BlockState.IsAir && t.WaterTile == null);
                    Assert.True(level.IsTileWalkable(x, y));
                }
            }
            // Walkability follows the block alone: every air tile is walkable and every solid tile
            // is not.
            Assert.All(tiles, x => Assert.Equal(x.t.BlockState.IsAir, level.IsTileWalkable(x.p.x, x.p.y)));

            string first = Snapshot(level);
            // Generate reseeds Rand before each run, so the same seed must give an identical
            // snapshot and another seed a different one.
            Assert.Equal(first, Snapshot(Generate(layer, 8, 12345)));
            Assert.NotEqual(first, Snapshot(Generate(layer, 8, 999)));
        }

        [Fact]
        public void WallOnlyEntityOfABiome_IsPlacedOnExposedWallFaces()
        {
            var torch = LevelContent.Asset<PlaceableEntityType>(("nameID", "wall_torch"), ("placeableZone", PlaceableZone.Wall),
                ("entityPrefabVariants", new List<GameObject> { new GameObject("Wall Torch") }));
            var placement = new BiomeEntitySpawnData.EntityPlacementUniform();
            // With density 1 and a one-entry pool of weight 1, the wall torch is the only entity
            // this placement can choose.
            Set(placement, "placementDensity", 1f);
            Set(placement, "entityPool", new List<WeightValuePair<EntityType>> { new WeightValuePair<EntityType>(torch, 1f) });
            var spawns = new BiomeEntitySpawnData();
            Set(spawns, "uniformEntityPlacements", new List<BiomeEntitySpawnData.EntityPlacementUniform> { placement });
            var biome = LevelContent.Asset<BiomeType>(("mainBlock", LevelContent.Get<BlockType>("dead_dirt")), ("entitySpawnData", spawns));
            CaveLayer layer = Layer();
            Set(layer, "biomes", new List<BiomeGenerationInfo> { new BiomeGenerationInfo { biome = LevelContent.Loaded(biome), offset = 0, width = 1, scale = 1 } });

            // Goes through Loaded again because the layer's biomes were replaced after Layer had
            // already run OnEnable.
            Level level = Generate(LevelContent.Loaded(layer), 8, 12345);
            var torches = level.levelGrid.ChunkData.SelectMany(c => c.EntityList).Where(e => e.EntityType == torch).ToList();
            Assert.NotEmpty(torches);
            Assert.All(torches, e => Assert.False(level.GetTile(new BlockPosition(e.Position)).BlockState.IsAir));
            Assert.All(torches, e => Assert.NotNull(e.NewEntityProperties.Get<PlacedSurfaceNormal>("surface_normal")));
        }

        [Fact]
        public void LayerLargeEnough_BuildsItsStructure_AndNoLargeOneOutsideTheLevel()
        {
            // the editor: a new 16x16 structure asset (Reset), a brick ring on a brick floor
            var struc = ScriptableObject.CreateInstance<TileStructureObject>();
            // Reset is non-public, so it is invoked through reflection as on a new asset, giving
            // the 16 × 16 size the loops fill.
            typeof(TileStructureObject).GetMethod("Reset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(struc, null);
            for (int x = 0; x < 16; x++)
            {
                for (int y = 0; y < 16; y++)
                {
                    // Only the border gets dungeon_brick, 16 × 4 − 4 corners = 60 blocks per ring,
                    // while kingdom_brick floors all 256 cells.
                    if (x == 0 || y == 0 || x == 15 || y == 15)
                    {
                        struc.SetBlock(new Vector2Int(x, y), LevelContent.Get<BlockType>("dungeon_brick"));
                    }
                    struc.SetFloor(new Vector2Int(x, y), LevelContent.Get<FloorTileType>("kingdom_brick"));
                }
            }
            CaveLayer layer = Layer();
            Set(layer, "smallStructuresUniversal", new List<StructureGenerationOption> { new StructureGenerationOption { structure = struc } });
            LevelContent.Loaded(layer);

            // 16 chunks (the shipped size): regions far enough from the origin get structures
            Level level = Generate(layer, 16, 4);
            var bricks = LevelUtil.IterateLevel(level).Where(p => level.GetTile(p).BlockState.BlockData.NameID == "dungeon_brick").ToList();
            // 120 = 2 × 60, two complete rings, with none of them within 40 blocks of the origin.
            Assert.Equal(120, bricks.Count);
            Assert.All(bricks, p => Assert.Equal("kingdom_brick", level.GetTile(p).FloorTile.NameID));
            Assert.All(bricks, p => Assert.True(((Vector2)p.Position).magnitude >= 40));

            // this seed picks a large dungeon for a 256-block region that starts outside the level: none is written
            level = Generate(layer, 16, 3);
            Assert.DoesNotContain(LevelUtil.IterateLevel(level), p => level.GetTile(p).BlockState.BlockData.NameID == "dungeon_brick");
        }
    }
}
