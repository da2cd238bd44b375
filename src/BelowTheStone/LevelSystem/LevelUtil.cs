/*
 * Level-wide helpers: they iterate a level's blocks one at a time or in regions, split block
 * positions into chunk and local offsets, refresh wall tile visuals around changed blocks, and
 * create and spawn entities. Tile refreshes read block state through GetBlockTileSafe, which falls
 * back to the bedrock boundary chunk. They write only to block objects of chunks loaded in
 * ChunkManager. An entity is created as data first. SpawnEntity then instantiates its prefab,
 * binds the data, and files the objects of level-less entities as loose entities in LevelManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

using BelowTheStone.Databases;
using BelowTheStone.Tiles;

namespace BelowTheStone.LevelSystem
{
    public static class LevelUtil
    {
        public static BlockPosition ToBlockPosition(this Vector2 vec)
        {
            return new BlockPosition(vec);
        }


        // iterate level 'blocks' global positions 
        public static IEnumerable<BlockPosition> IterateLevel(Level level)
        {
            // Runs row by row over the half-open block range, so a 16-chunk level yields 128 × 128
            // positions.
            for (int y = level.levelGrid.originBlock.y; y < level.levelGrid.oppositeCornerBlock.y; y++)
            {
                for (int x = level.levelGrid.originBlock.x; x < level.levelGrid.oppositeCornerBlock.x; x++)
                {
                    yield return new BlockPosition(x, y);
                }
            }
        }

        // iterate level in regions of the given size
        public static IEnumerable<BlockRect> IterateLevelWithRegions(Level level, Vector2Int regionSize)
        {
            // Steps by regionSize from the origin. When the level side is not a multiple of the
            // region size, the last region runs past the corner. For example, 128 blocks from -64
            // with width 48 give x = -64, -16 and 32, and the last region spans 32 to 80. A zero
            // component never advances its loop.
            for (int y = level.levelGrid.originBlock.y; y < level.levelGrid.oppositeCornerBlock.y; y += regionSize.y)
            {
                for (int x = level.levelGrid.originBlock.x; x < level.levelGrid.oppositeCornerBlock.x; x += regionSize.x)
                {
                    yield return new BlockRect(x, y, regionSize);
                }
            }
        }

        // safely try get block tile
        public static BlockTileData GetBlockTileSafe(this LevelGrid levelGrid, BlockPosition blockPos)
        {
            // Starts as the bedrock tile, so any exception from the level lookup leaves bedrock as
            // the result. This needs LevelManager.Start to have built the boundary chunk.
            BlockTileData data = LevelManager.bedrockBoundaryChunk.GetBlockData(Vector2Int.zero);
            try
            {
                data = levelGrid.GetBlockTile(blockPos);
            }
            catch (System.Exception)
            {
            }
            return data;
        }

        public static (ChunkPosition chunk, Vector2Int block) GetChunkPositionalData(BlockPosition pos)
        {
            var (offset_x, block_x) = GetChunkPositionalData(pos.x);
            var (offset_y, block_y) = GetChunkPositionalData(pos.y);
            return (new ChunkPosition(offset_x, offset_y), new Vector2Int(block_x, block_y));
        }

        private static (int o, int b) GetChunkPositionalData(int pos)
        {
            const int BITMASK = 0b111;
            // The arithmetic shift and mask round toward negative infinity for 8-block chunks. 13
            // gives chunk 1, local 5; -1 gives chunk -1, local 7; -9 gives chunk -2, local 7.
            // Local values are always 0 to 7.
            int offset = pos >> 3;
            int block = pos & BITMASK;
            return (offset, block);
        }

        public static void UpdateBlockObjectTile(LevelGrid lvlGrid, BlockPosition blockPos)
        {
            // get the blockData/Object and update it's blockTile
            if (!lvlGrid.GetBlockTileSafe(blockPos).BlockState.IsAir)
            {
                // Air blocks get no wall tile. Positions outside the level read as bedrock and so
                // are processed, but only a loaded chunk yields an object to update.
                TileData data = TileRuler.DetermineWallTileData(blockPos, lvlGrid);
                var blockObject = ChunkUtil.GetBlockObjectFromChunkManager(blockPos);
                if (blockObject != null)
                {
                    blockObject.SetTileIndex(data.tileID);
                    blockObject.WallSpriteRenderer.sortingOrder = data.spriteOrder;
                }
            }
        }

        public static void UpdateNeighborBlockTiles(Level level, BlockPosition blockPos)
        {
            var lvlGrid = level.levelGrid;
            // All eight neighbours are refreshed but not the block itself; LevelManager.Update
            // refreshes that block separately.
            UpdateBlockObjectTile(lvlGrid, blockPos.Above);
            UpdateBlockObjectTile(lvlGrid, blockPos.Below);
            UpdateBlockObjectTile(lvlGrid, blockPos.Left);
            UpdateBlockObjectTile(lvlGrid, blockPos.Right);
            UpdateBlockObjectTile(lvlGrid, blockPos.TopLeft);
            UpdateBlockObjectTile(lvlGrid, blockPos.BottomLeft);
            UpdateBlockObjectTile(lvlGrid, blockPos.BottomRight);
            UpdateBlockObjectTile(lvlGrid, blockPos.TopRight);
        }

        public static EntityData CreateEntity(EntityType entityType, Vector2 position, DataTable entityProperties = null)
        {
            // check
            if (entityType.TotalPrefabVariants == 0)
            {
                // A type with no prefab variants is rejected here, before any data exists, because
                // SpawnEntity picks a prefab variant from the type.
                throw new System.Exception("Trying to create entity that has no prefabs '" + entityType.NameID + "'");
            }

            // create new
            var newEntity = new EntityData(LevelManager.CurrentLevel, entityType, position, entityProperties);
            return newEntity;
        }

        public static EntityData CreateEntity(string entityNameID, Vector2 position, DataTable entityProperties = null)
        {
            return CreateEntity(Entities.GetEntity(entityNameID), position, entityProperties);
        }

        public static EntityData SpawnEntity(EntityData entityData)
        {
            // can't spawn before level is already created
            if (LevelManager.CurrentLevel == null || entityData.CurrentChunk.ChunkLoaded || BelowTheStoneMainLogic.CurrentGameState == GameState.Type.kingdom)
            {
                // Spawns when no level exists, when the entity's chunk is loaded, or in the
                // kingdom state. The null-level test comes first, so CurrentChunk is never read
                // without a level. Otherwise only an error is logged, and the data is returned
                // with no object.
                var go = GameObject.Instantiate(entityData.EntityType.PickEntityPrefab(entityData.VariantID), entityData.Position, Quaternion.identity);

                // as prefab is instantiated, create EntityBehavior and init it's data
                entityData.InitEntityObject(go);

                // init data also for the prefabs components
                InitEntityData(entityData);

                // chunk container
                if (entityData.CurrentLevel == null)
                {
                    // Entities without a level are tracked in LevelManager's loose container under
                    // the chunk of their position.
                    LevelManager.AddLooseEntityObjectToChunkContainer(entityData.EntityObject);
                }
            }
            else
            {
                Debug.LogError("Failed To Spawn Entity");
            }
            return entityData;
        }

        public static EntityData CreateAndSpawnEntity(EntityType entityType, Vector2 position, DataTable entityProperties = null)
        {
            var newEntity = CreateEntity(entityType, position, entityProperties);
            SpawnEntity(newEntity);
            return newEntity;
        }

        public static EntityData CreateAndSpawnEntity(string entityNameID, Vector2 position, DataTable entityProperties = null)
        {
            return CreateAndSpawnEntity(Entities.GetEntity(entityNameID), position, entityProperties);
        }

        private static void InitEntityData(EntityData entityData)
        {
            // Reads EntityRootObject, so it must run after InitEntityObject has received the
            // instantiated object.
            var comp = entityData.EntityRootObject.GetComponent<EntityObject>();
            comp.InitEntityData(entityData);
        }
    } 
}
