/*
 * Checks that pickaxe swings first crack a solid tile and then clear it, and that clearing it
 * fires the mined event, turns off the tile's collider, refreshes the wall sprite of the tile
 * beside it and spawns the ore's item drops; a bedrock tile takes the same swings and does not
 * change. Cave builds the generated level and a scene with an item-drop prefab, a sound bank, a
 * wall selector, and a pickaxe object that carries both WeaponSwordMechanics and PickaxeMechanics.
 * Hit then feeds a real raycast into the sword part's aim and swing callbacks. Cave must run
 * before Hit, because Hit reads the melee field that Cave sets.
 */
using System.Collections.Generic;
using System.Linq;
using BelowTheStone.LevelSystem;
using BelowTheStone.Tiles;
using BelowTheStone.Util;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class MiningTests : LevelTest
    {
        /// <summary>
        /// Set by Cave; both tests read tiles, cracks and chunks through it.
        /// </summary>
        private Level level;
        /// <summary>
        /// The sword component on the pickaxe object; Hit drives it directly instead of going
        /// through input.
        /// </summary>
        private WeaponSwordMechanics melee;

        private void Cave()
        {
            // A fixed seed, so every run gets the same tile layout and the wall scans below find
            // the same tiles.
            level = Generate(Layer(), 8, 12345);
            CaveScene(new GameObject("Player").transform, 2);
            // Gives the item_drop entity type a prefab variant, so that mining the ore has
            // something to spawn.
            Set(LevelContent.Get<EntityType>("item_drop"), "entityPrefabVariants", new List<GameObject> { Prefab("ItemDrop", null, typeof(EntityObject)) });
            EngineHost.RegisterAsset("Sound Bank", ScriptableObject.CreateInstance<SoundBank>());
            var selector = new GameObject("WallSelector", typeof(SpriteRenderer));
            // Stays inactive while its serialized fields are filled by reflection, so that the
            // components' Awake only runs after SetActive(true) with the fields already set; the
            // pickaxe object below follows the same order.
            selector.SetActive(false);
            Child(selector, "Icon", typeof(SpriteRenderer));
            Set(selector.AddComponent<WallSelector>(), "uiColorSettings", ScriptableObject.CreateInstance<UIColorSettings>());
            selector.SetActive(true);
            var pickaxe = new GameObject("Pickaxe");
            pickaxe.SetActive(false);
            melee = pickaxe.AddComponent<WeaponSwordMechanics>();
            Set(melee, "isPickaxe", true);
            var mechanics = pickaxe.AddComponent<PickaxeMechanics>();
            var hitSound = ScriptableObject.CreateInstance<SoundEffectGroup>();
            // A 4410-sample mono clip at 44100 Hz, which is 0.1 s, is enough for the hit sound
            // group to have one clip to play.
            Set(hitSound, "audioClips", new List<AudioClip> { AudioClip.Create("hit", 4410, 1, 44100, false) });
            Set(mechanics, "pickaxeSoundGroup", hitSound);
            Set(mechanics, "pickaxeAudioController", Child(pickaxe, "Audio", typeof(AudioSource), typeof(AudioSourceController)).GetComponent<AudioSourceController>());
            Set(mechanics, "sparkParticle", Prefab("Spark", null));
            pickaxe.SetActive(true);
            // Ten engine steps so the scene is running before any test hits a tile.
            EngineHost.Step(10);
        }

        // the melee weapon aims along its ray and swings: what WeaponSwordMechanics hands its pickaxe part
        private void Hit(Vector2 from, Vector2 dir)
        {
            // The ray is 2 units long, and the assertion fails the test if nothing is hit, so
            // callers must start within 2 units of the wall.
            RaycastHit2D hit = Physics2D.Raycast(from, dir, 2f);
            Assert.NotNull(hit.collider);
            // Writing the hit straight into the weapon's field means the aim and swing callbacks
            // act on this exact collider.
            Set(melee, "currentRayHit", hit);
            melee.OnMeleeAimCallback();
            melee.OnMeleeSwingCallback();
            EngineHost.Step();
        }

        [Fact]
        public void PickaxeHits_CrackTheBlock_ThenBreakIt_DroppingItsOre()
        {
            Cave();
            // the first wall to the right of the spawn disc
            int x = 0;
            // Walks right along row 0 from the spawn until the first solid tile; the loop has no
            // bound and relies on the seeded level having a wall on that row.
            while (level.GetTile(new BlockPosition(x, 0)).BlockState.IsAir)
            {
                x++;
            }
            var target = new BlockPosition(x, 0);
            BlockTileData tile = level.GetTile(target);
            var item = ScriptableObject.CreateInstance<ItemType>();
            var drop = new ItemStackPicker();
            Set(drop, "itemType", item);
            // A range of 2..2 fixes the drop at exactly two items, which the count check below
            // depends on.
            Set(drop, "stackSizeRange", new Vector2Int(2, 2));
            var ore = ScriptableObject.CreateInstance<OreType>();
            Set(ore, "itemDrop", drop);
            tile.BlockState.SetOre(ore);
            var mined = new List<BlockTileData>();
            // The handler is kept in a variable so that the same delegate instance is unregistered
            // in the finally block.
            System.Action<BlockTileData> onMined = mined.Add;
            GameEvents.OnPlayerMined.Register(onMined);
            try
            {
                // Starts 1.5 units left of the wall's left edge. For x = 5 the ray starts at 3.5
                // and reaches the tile spanning 5..6 after 1.5 units, inside the 2-unit reach.
                Vector2 from = new Vector2(x - 1.5f, 0.5f);
                Hit(from, Vector2.right);
                // After one hit the crack exists but the block is still solid.
                Assert.NotNull(level.FindCrack(target));
                Assert.False(tile.BlockState.IsAir);
                // At most ten more swings, stopping as soon as the tile turns to air.
                for (int i = 0; i < 10 && !tile.BlockState.IsAir; i++)
                {
                    Hit(from, Vector2.right);
                }
                EngineHost.Step();

                Assert.True(tile.BlockState.IsAir);
                Assert.Null(tile.BlockState.OreData);
                Assert.True(level.IsTileWalkable(x, 0));
                // The event fired exactly once, with this tile.
                Assert.Equal(new[] { tile }, mined);
                BlockObject block = level.levelGrid.GetBlockObject(target);
                Assert.False(block.BlockCollider.ColliderEnabled);
                var right = new BlockPosition(x + 1, 0);
                // The neighbour's sprite must match the tile ID that TileRuler now derives for it;
                // this is only checked when the neighbour is solid.
                if (!level.GetTile(right).BlockState.IsAir)
                {
                    Assert.Same(level.GetTile(right).BlockState.BlockData.GetWallSprite(TileRuler.DetermineWallTileData(right, level.levelGrid).tileID),
                        level.levelGrid.GetBlockObject(right).WallSpriteRenderer.sprite);
                }
                // Integer division finds the chunk; x is never negative here, so x = 13 gives
                // chunk 1. Only drops of this test's item type are counted.
                var drops = level.GetChunk(new ChunkPosition(target.x / 8, 0)).EntityList.Where(e => e.EntityProperties.GetProperty<ItemDropStack>()?.ItemStack.ItemType == item).ToList();
                Assert.Equal(2, drops.Count);
                Assert.All(drops, e => Assert.True(e.EntityRootObject.activeInHierarchy));
            }
            finally
            {
                GameEvents.OnPlayerMined.Unregister(onMined);
            }
        }

        [Fact]
        public void BlockThatCannotBeMined_Stays()
        {
            // Same scan as the first test, but leftwards, so the target is at -x.
            Cave();
            int x = 0;
            while (level.GetTile(new BlockPosition(-x, 0)).BlockState.IsAir)
            {
                x++;
            }
            var target = new BlockPosition(-x, 0);
            level.GetTile(target).BlockState.SetBlock(LevelContent.Get<BlockType>("bedrock"));
            for (int i = 0; i < 10; i++)
            {
                // Starts 1.5 units right of the target's right edge at -x + 1 and shoots left; all
                // ten swings must leave no crack.
                Hit(new Vector2(-x + 2.5f, 0.5f), Vector2.left);
            }
            Assert.Null(level.FindCrack(target));
            Assert.Equal("bedrock", level.GetTile(target).BlockState.BlockData.NameID);
            Assert.False(level.IsTileWalkable(-x, 0));
        }
    }
}
