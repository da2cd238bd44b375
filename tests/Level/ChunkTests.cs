/*
 * Builds an 8 × 8-chunk level and a cave scene whose player starts at the origin, then runs frames
 * and checks what the ChunkManager keeps loaded. It checks where each chunk sits, that every block
 * object's sprites and collider match its tile, and that a placed entity is spawned. Moving the
 * player away then checks that chunks are swapped and the entity is put to sleep.
 */
using System.Linq;
using BelowTheStone.LevelSystem;
using BelowTheStone.Tiles;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class ChunkTests : LevelTest
    {
        [Fact]
        public void ChunkManager_LoadsChunksAroundThePlayer_TilesThem_SpawnsEntities_AndUnloadsFarOnes()
        {
            Level level = Generate(Layer(), 8, 12345);
            var entityType = ScriptableObject.CreateInstance<EntityType>();
            Set(entityType, "entityPrefabVariants", new System.Collections.Generic.List<GameObject> { Prefab("Rock", null, typeof(EntityObject)) });
            // (9.5, 1.5) lies in chunk (1, 0), because chunks are 8 blocks wide and 9.5 / 8 rounds
            // down to 1.
            EntityData entity = LevelUtil.CreateEntity(entityType, new Vector2(9.5f, 1.5f));
            var player = new GameObject("Player").transform;
            CaveScene(player, 2);

            EngineHost.Step(10);

            var loaded = ChunkManager.LoadedChunks;
            // With the player in chunk (0, 0), five chunks are expected: its own and the four that
            // share an edge with it, but no diagonal ones.
            Assert.Equal(5, loaded.Count);
            foreach (var (x, y) in new[] { (0, 0), (1, 0), (-1, 0), (0, 1), (0, -1) })
            {
                ChunkObject chunk = loaded[new ChunkPosition(x, y)];
                Assert.True(chunk.gameObject.activeInHierarchy);
                Assert.Equal(new Vector3(x * 8, y * 8, 0), chunk.transform.position);
                // The level's chunk record points back at this same object, so the level and the
                // manager agree on what is loaded.
                Assert.Same(chunk, level.GetChunk(new ChunkPosition(x, y)).LoadedChunkObject);
            }
            // every block object of the loaded chunks shows its tile: wall sprite by the wall rule, floor sprite,
            // water edge by the water rule (9 = no water)
            var walls = new System.Collections.Generic.HashSet<int>();
            var edges = new System.Collections.Generic.HashSet<int>();
            var edgeSprites = (SpriteList)Resources.Load<SpriteList>("DefaultWaterTile");
            foreach (ChunkObject chunk in loaded.Values)
            {
                foreach (BlockObject block in chunk.ReadOnlyBlockObjects)
                {
                    BlockTileData tile = level.GetTile(block.BlockPosition);
                    Assert.Equal((Vector2)block.BlockPosition.Position, (Vector2)block.transform.position);
                    // An air tile must show neither a wall sprite nor a collider, and a solid tile
                    // must show at least one; the next line narrows this to the collider.
                    Assert.Equal(!tile.BlockState.IsAir, block.WallSpriteRenderer.enabled || block.BlockCollider.ColliderEnabled);
                    Assert.Equal(!tile.BlockState.IsAir, block.BlockCollider.ColliderEnabled);
                    if (!tile.BlockState.IsAir)
                    {
                        // The expected id is worked out again with TileRuler from the tile's
                        // neighbours in the level grid, then looked up in the block type's wall
                        // sprites.
                        int id = TileRuler.DetermineWallTileData(block.BlockPosition, level.levelGrid).tileID;
                        Assert.Same(tile.BlockState.BlockData.GetWallSprite(id), block.WallSpriteRenderer.sprite);
                        walls.Add(id);
                    }
                    Assert.Same(tile.FloorTile.MainFloorSprite, Get(block.FloorTileVisuals, "floorSprite"));
                    int edge = tile.WaterTile != null ? TileRuler.DetermineFloorTileData(block.BlockPosition, level.levelGrid).tileID : 9;
                    Assert.Same(edgeSprites[edge], ((SpriteRenderer)Get(block.FloorTileVisuals, "waterSpriteRenderer")).sprite);
                    Assert.Equal(tile.WaterTile != null, ((SpriteRenderer)Get(block.FloorTileVisuals, "waterSpriteRenderer")).enabled);
                    edges.Add(edge);
                }
            }
            // At least two distinct wall ids and two distinct edge ids, so the checks cover
            // several tile shapes and not one repeated sprite.
            Assert.True(walls.Count > 1 && edges.Count > 1);
            // the entity of chunk (1,0) is spawned
            Assert.NotNull(entity.EntityRootObject);
            Assert.True(entity.EntityRootObject.activeInHierarchy);
            Assert.Equal(new Vector3(9.5f, 1.5f, 0), entity.EntityRootObject.transform.position);

            // the player walks away: the chunks out of range go, their entities sleep, new ones come
            player.position = new Vector3(-20, -20, 0);
            EngineHost.Step(10);
            Assert.Equal(5, ChunkManager.LoadedChunks.Count);
            Assert.True(ChunkManager.LoadedChunks.ContainsKey(new ChunkPosition(-3, -3)));
            Assert.False(ChunkManager.LoadedChunks.ContainsKey(new ChunkPosition(1, 0)));
            Assert.Null(level.GetChunk(new ChunkPosition(1, 0)).LoadedChunkObject);
            // The entity's root is deactivated, not destroyed: the reference is still set and only
            // activeSelf turns false.
            Assert.False(entity.EntityRootObject.activeSelf);
        }
    }
}
