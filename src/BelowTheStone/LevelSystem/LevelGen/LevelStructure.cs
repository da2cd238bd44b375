/*
 * Turns two pixel images into level data for one structure. structureTexture decides, per pixel,
 * whether a cell gets the structure's block, air or nothing, and whether it gets a floor. The
 * optional entityTexture lists entity positions. OnEnable reads both textures once: it caches the
 * block pixels in a grid and rolls the random chances for optional entities, so the spawn list
 * stays fixed while the asset stays loaded. Placement code then reads Dimensions and EntitySpawns
 * and calls GetBlock and GetFloorTile for each texture coordinate.
 */
using System.Collections.Generic;
using BelowTheStone.Databases;
using UnityEngine;
using Unity.Mathematics;

namespace BelowTheStone.LevelSystem.LevelGen
{
    /// <summary>
    /// A data structure that represents a block pattern with its own chance of spawning.
    /// </summary>
    public class LevelStructure : ScriptableObject
    {
        /// <summary>
        /// The blocks are set by the colors of the pixels of this texture.
        /// </summary>
        [SerializeField]
        Texture2D structureTexture;
        /// <summary>
        /// The block type that will be placed where pixels on the <see cref="structureTexture"/> are black.
        /// </summary>
        [SerializeField]
        BlockType structureBlockType;
        [SerializeField]
        FloorTileType floorTile;
        [SerializeField]
        Sprite TEMP_AlternativeFloorSprite;
        [SerializeField]
        Texture2D entityTexture;
        [SerializeField]
        EntityType rewardEntity;
        [SerializeField]
        EntityType rewardEntityEpic;
        [SerializeField]
        EntityType monsterEnemy;
        [SerializeField]
        EntityType trapEntity;
        [SerializeField]
        EntityType containerEntity;
        [SerializeField]
        EntityType torchEntity;
        [SerializeField]
        EntityType doorEntity;
        [SerializeField]
        EntityType pillarDecor;
        [SerializeField]
        EntityType miniBoss;

        public WeightedLoot TEST_chestLoot;

        /// <summary>
        /// Texture size in pixels, set in OnEnable; valid coordinates for GetBlock and GetFloorTile
        /// run from zero to one less than each component.
        /// </summary>
        Vector2Int structureSize;
        /// <summary>
        /// Copy of structureTexture's pixels taken in OnEnable, so block queries read this grid
        /// rather than the texture.
        /// </summary>
        Grid2D<Color> pixels;
        /// <summary>
        /// Entity positions read from entityTexture in OnEnable; it stays empty when no entity
        /// texture is assigned.
        /// </summary>
        List<EntityPlacement> entitySpawns;

        // Getters

        public Vector2Int Dimensions => structureSize;
        public IReadOnlyList<EntityPlacement> EntitySpawns => entitySpawns;

        /// <summary>
        /// Unity calls this when the asset is loaded or enabled. structureTexture is used without a
        /// null check, so it must be assigned.
        /// </summary>
        private void OnEnable()
        {
            structureSize = new Vector2Int(structureTexture.width, structureTexture.height);
            pixels = new Grid2D<Color>(structureTexture.GetPixels(), structureTexture.width, structureTexture.height);

            entitySpawns = new List<EntityPlacement>(16);
            if (entityTexture)
            {
                // Pixels are read as Color32 so each channel is compared as an exact byte from 0
                // to 255.
                Unity.Collections.NativeArray<Color32> pixels32 = entityTexture.GetPixelData<Color32>(0);
                for (int y = 0; y < entityTexture.height; y++)
                {
                    for (int x = 0; x < entityTexture.width; x++)
                    {
                        Color32 col = pixels32.Get2D(entityTexture.width, x, y);

                        // Only fully opaque pixels place anything, and the first matching check
                        // wins. A pixel with green and blue both at 255 is an epic reward even
                        // when red is also 255. A pixel that reaches the final branch is tested
                        // for red, then green, then blue at 255: (255, 0, 255) places a monster,
                        // (0, 255, 0) a reward and (0, 0, 255) a door, and a pixel with none of
                        // these channels at 255 places nothing.
                        if (col.a == 255)
                        {
                            if (col.r == 255 && col.g == 255 && col.b == 0 && torchEntity != null)
                            {
                                // UnityEngine.Random.value lies in [0, 1], so the torch is kept
                                // about 60% of the time; the roll happens once per OnEnable.
                                if (UnityEngine.Random.value > 0.4f)
                                {
                                    entitySpawns.Add(new EntityPlacement
                                    {
                                        strucLocalPosition = new Vector2Int(x, y),
                                        entity = torchEntity
                                    });
                                }
                            }
                            else if (col.r == 200 && col.g == 150 && col.b == 150 && pillarDecor != null)
                            {
                                // Keeps the pillar about 80% of the time.
                                if (UnityEngine.Random.value > 0.2f)
                                {
                                    entitySpawns.Add(new EntityPlacement
                                    {
                                        strucLocalPosition = new Vector2Int(x, y),
                                        entity = pillarDecor
                                    });
                                }
                            }
                            else if (col.r == 150 && col.g == 150 && col.b == 150 && containerEntity != null)
                            {
                                // Keeps the container about half of the time.
                                if (UnityEngine.Random.value > 0.5f)
                                {
                                    entitySpawns.Add(new EntityPlacement
                                    {
                                        strucLocalPosition = new Vector2Int(x, y),
                                        entity = containerEntity
                                    });
                                }
                            }
                            else if (col.r == 100 && col.g == 100 && col.b == 255)
                            {
                                // Mini bosses, like the entries below, are placed every time with
                                // no random roll.
                                entitySpawns.Add(new EntityPlacement
                                {
                                    strucLocalPosition = new Vector2Int(x, y),
                                    entity = miniBoss
                                });
                            }
                            else if (col.b == 255 && col.g == 255)
                            {
                                entitySpawns.Add(new EntityPlacement
                                {
                                    strucLocalPosition = new Vector2Int(x, y),
                                    entity = rewardEntityEpic
                                });
                            }
                            else if (col.r == 255 && col.g == 128)//Crumbling block
                            {

                            }
                            else
                            {
                                if (col.r == 255)
                                {
                                    entitySpawns.Add(new EntityPlacement
                                    {
                                        strucLocalPosition = new Vector2Int(x, y),
                                        entity = monsterEnemy
                                    });
                                }

                                else if (col.g == 255)
                                {
                                    entitySpawns.Add(new EntityPlacement
                                    {
                                        strucLocalPosition = new Vector2Int(x, y),
                                        entity = rewardEntity
                                    });
                                }
                                else if (col.b == 255)
                                {
                                    entitySpawns.Add(new EntityPlacement
                                    {
                                        strucLocalPosition = new Vector2Int(x, y),
                                        entity = doorEntity
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a pixel to a block: black gives structureBlockType, white gives Blocks.AIR, and a
        /// transparent pixel or any other colour gives null. The Color grid value is first
        /// converted to Color32, so channels are compared as bytes; a mid grey near (128, 128, 128)
        /// sums to 384 and gives null, like a transparent pixel. texPos must lie inside Dimensions.
        /// </summary>
        public BlockType GetBlock(Vector2Int texPos)
        {
            Color32 pixel = pixels[texPos];

            //If no pixel available then no block at all.
            if (pixel.a == 0)
                return null;

            //If there is a pixel available, let the value of the pixel's
            //color to determining the block type.
            //Just mix your color to get a nice block.
            int pixSum = pixel.r + pixel.g + pixel.b;

            //black
            if (pixSum == 0)
                return structureBlockType;

            //white
            //Just like staying in mid air. :)
            if (pixSum == 255 * 3)
                return Blocks.AIR;

            //Staying in black holes, which are not dug.
            return null;
        }

        /// <summary>
        /// Any pixel with non-zero alpha gets floorTile, whatever its colour, so cells that get the
        /// structure block, air or null from GetBlock all share the same floor.
        /// </summary>
        public FloorTileType GetFloorTile(Vector2Int texPos)
        {
            Color32 pixel = pixels[texPos];
            if (pixel.a != 0)
            {
                return floorTile;
            }
            return null;
        }

        /// <summary>
        /// One entity to spawn, at a position in the structure's pixel coordinates; entity is null
        /// when the matching EntityType field is unassigned.
        /// </summary>
        public struct EntityPlacement
        {
            public Vector2Int strucLocalPosition;
            public EntityType entity;
        }
    }
}
