// J18: what the held item does when used: the crossbow shoots its ammunition, a potion is thrown and splashes,
// a placeable is set down on a free tile of its zone.
using System;
using System.Linq;
using BelowTheStone.EntityEffects;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public partial class HeldItemTests
    {
        static SoundEffectGroup Sound(string clip)
        {
            var sounds = ScriptableObject.CreateInstance<SoundEffectGroup>();
            // AudioClip.Create with 44100 samples at 44100 Hz on one channel makes a one-second
            // clip. Its name is what Playing matches.
            Set(sounds, "audioClips", new System.Collections.Generic.List<AudioClip> { AudioClip.Create(clip, 44100, 1, 44100, false) });
            return sounds;
        }

        static bool Playing(Component root, string clip) =>
            root.GetComponentsInChildren<AudioSource>(true).Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);

        /// <summary>The item's held prefab: EquippedItem, its control script(s) and a sound player, hooked to the item type.</summary>
        static GameObject Held(ItemType item, string name, Action<GameObject> build)
        {
            GameObject prefab = Prefab(name, go =>
            {
                go.AddComponent<EquippedItem>();
                build(go);
                var sound = new GameObject("Sound");
                sound.transform.parent = go.transform;
                sound.AddComponent<AudioSource>();
                Set(sound.AddComponent<SoundEffectPlayer>(), "pooledAudioSources", 2);
            });
            // The item type must point at the prefab's EquippedItem so that selecting the item
            // puts this prefab in the player's hands.
            Set(item, "equippedItemPrefab", prefab.GetComponent<EquippedItem>());
            return prefab;
        }

        static void Click(string button = "leftButton")
        {
            // Each press and each release is followed by a step, so the button is seen down in one
            // frame and up in the next.
            HostInput.Press("<Mouse>/" + button);
            EngineHost.Step();
            HostInput.Release("<Mouse>/" + button);
            EngineHost.Step();
        }

        [Fact]
        public void TheCrossbowShootsAnArrowPerBoltOfAmmunitionAndClicksDryWithout()
        {
            var crossbow = Item<RangedItemType>("crossbow", 1);
            ItemType bolts = Item("bolt");
            // An empty prefab is enough to stand in for the impact effect.
            GameObject impact = Prefab("Impact", _ => { });
            GameObject arrow = Prefab("Arrow", go =>
            {
                go.AddComponent<Rigidbody2D>();
                var col = go.AddComponent<CircleCollider2D>();
                col.isTrigger = true;
                col.radius = 0.1f;
                var sprite = new GameObject("Sprite");
                sprite.transform.parent = go.transform;
                var sound = new GameObject("Sound", typeof(AudioSource));
                sound.transform.parent = go.transform;
                sound.AddComponent<SoundEffectPlayer>();
                var p = go.AddComponent<Projectile>();
                Set(p, "team", Projectile.Team.player);
                Set(p, "topDown", go.AddComponent<TopDownConstraint>());
                Set(p, "spriteRenderer", sprite);
                Set(p, "hitCollider", col);
                Set(p, "hitSound", Sound("hit"));
                Set(p, "impactParticlePrefab", impact);
            });
            Held(crossbow, "Crossbow", go =>
            {
                var logic = go.AddComponent<RangedWeaponLogic>();
                // The crossbow draws bolts from the inventory as its ammunition.
                Set(logic, "ammunition", bolts);
                Set(logic, "firedProjectilePrefab", arrow);
                Set(logic, "fireSound", Sound("twang"));
                Set(logic, "dryFireSound", Sound("click"));
                Set(logic, "spriteAnimation", go.AddComponent<SpriteAnimation>());
            });
            World(GameState.Type.kingdom, crossbow, bolts);
            AimLine();
            PlayerObject player = Player(Vector2.zero);
            Inv.MainInventory.SetStack(0, Stack(crossbow, 1));
            // One bolt in slot 5 allows exactly one shot.
            Inv.MainInventory.SetStack(5, Stack(bolts, 1));
            // The creature is 2.5 to the right, on the line toward the aim point at (5, 0.3).
            CreatureObject slime = Creature(new Vector2(2.5f, 0f), 20);
            Aim(new Vector2(5f, 0.3f));
            EngineHost.Step(40); // taken in hand, loaded after half a second

            EquippedItem held = player.GetComponent<ItemEquipper>().EquippedItem;
            // This click fires the bolt. The stack in slot 5 becomes empty and the twang plays on
            // the held crossbow.
            Click();
            Assert.True(Inv.MainInventory.GetSlot(5).ItemStack.Empty, "the bolt is used");
            Assert.True(Playing(held, "twang"));
            EngineHost.Step(10);
            // Within ten steps the arrow hits, taking the health from 20 to 12, and no arrow clone
            // is left.
            Assert.Equal(12, slime.Health.value);
            Assert.Null(GameObject.Find("Arrow(Clone)"));

            EngineHost.Step(60); // reloaded, but no bolts left
            // With no bolts left, no arrow spawns and only the dry click sound plays, so the
            // health stays at 12.
            Click();
            Assert.Null(GameObject.Find("Arrow(Clone)"));
            Assert.True(Playing(held, "click"));
            EngineHost.Step(10);
            Assert.Equal(12, slime.Health.value);
        }

        [Fact]
        public void APotionIsThrownAtTheMouseAndSplashesItsEffectOnTheCreatureWhereItLands()
        {
            var potion = Item<ConsumableItemType>("slow_potion", 5);
            // Set hands back the element it changed, so the slowing effect with factor 0.5 is
            // configured and kept in one line.
            var slow = Set(Element<GeneralSlowingEffect>("slow", "Effect"), "slownessFactor", 0.5f);
            GameObject splash = Prefab("Splash", _ => { });
            GameObject flask = Prefab("Flask", go =>
            {
                var area = go.AddComponent<CircleCollider2D>();
                area.isTrigger = true;
                // Creatures within a radius of 1 around the landing point are in the splash area.
                area.radius = 1f;
                var sprite = new GameObject("Sprite", typeof(SpriteRenderer));
                sprite.transform.parent = go.transform;
                var t = go.AddComponent<Throwable>();
                Set(t, "spriteRenderer", sprite.GetComponent<SpriteRenderer>());
                Set(t, "topDownContraint", sprite.AddComponent<TopDownConstraint>());
                Set(t, "soundOnThrow", Sounds());
                Set(t, "soundOnLand", Sounds());
                Set(t, "effectArea", area);
                Set(t, "potionSplashParticleSystem", splash);
            });
            Held(potion, "Potion", go =>
            {
                var logic = go.AddComponent<ThrowableItemLogic>();
                Set(logic, "prefabToThrow", flask);
                Set(logic, "throwableEffect", slow);
            });
            // The slowing effect is registered with the world alongside the potion.
            World(GameState.Type.cave, potion, slow);
            PlayerObject player = Player(Vector2.zero);
            // There are two potions, so one throw leaves 1.
            Inv.MainInventory.SetStack(0, Stack(potion, 2));
            // The creature stands exactly on the aim point (3, 0), well inside the splash radius.
            CreatureObject slime = Creature(new Vector2(3f, 0f), 20);
            Aim(new Vector2(3f, 0f));
            EngineHost.Step(2);

            Click();
            EngineHost.Step(60); // the throw animation
            // Right after the throw animation, one potion is used and the flask is in flight, so
            // no effect is on the creature yet.
            Assert.Equal(1, Inv.MainInventory.GetSlot(0).ItemStack.StackSize);
            GameObject thrown = GameObject.Find("Flask(Clone)");
            Assert.NotNull(thrown);
            Assert.Empty(slime.EffectHandler.AppliedEffects);

            EngineHost.Step(60); // in flight, then lands on the mouse point
            // The flask lands within 0.01 of the mouse point, and the creature standing there
            // receives the slow effect.
            Assert.True(Vector2.Distance(thrown.transform.position, new Vector2(3f, 0f)) < 0.01f);
            Assert.Contains(slime.EffectHandler.AppliedEffects, e => e.EffectType == slow);
            // The equipper's equip updating is enabled once the thrown potion has landed.
            Assert.True(player.GetComponent<ItemEquipper>().EquipUpdatingEnabled);
        }

        [Fact]
        public void APlaceableIsSetOnAFreeFloorTileInReachAndNowhereElse()
        {
            var torch = Item<PlaceableItemType>("torch", 10);
            var torchEntity = Element<PlaceableEntityType>("torch_entity", "Entity");
            GameObject placed = Prefab("Placed Torch", go =>
            {
                go.layer = LayerMask.NameToLayer("Hitbox");
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                go.AddComponent<EntityObject>();
            });
            Set(torchEntity, "entityPrefabVariants", new System.Collections.Generic.List<GameObject> { placed });
            // A torch can be placed up to 3 units from the player.
            Set(torchEntity, "placeDistance", 3f);
            Held(torch, "Torch", go => Set(go.AddComponent<ItemPlaceableLogic>(), "placeableStats", torchEntity));
            World(GameState.Type.cave, torch, torchEntity);
            // The cave: one loaded chunk of open floor, and the placement selector.
            new GameObject("Pathfinding", typeof(PathfindingManager));
            var level = new Level(1, new ChunkPosition(0, 0));
            LevelManager.CurrentLevel = level;
            var chunk = new GameObject("Chunk");
            // The chunk is kept inactive so its block prefab is set before it wakes.
            chunk.SetActive(false);
            Set(chunk.AddComponent<ChunkObject>(), "blockPrefab", Prefab("Block", _ => { }));
            chunk.SetActive(true);
            // This ChunkObject is registered as the loaded chunk at (0, 0), whose entity list
            // later holds the placed torch.
            level.GetChunk(new ChunkPosition(0, 0)).SetChunkLoaded(chunk.GetComponent<ChunkObject>());
            var selector = new GameObject("Placeable Selector", typeof(SpriteRenderer));
            selector.SetActive(false);
            Set(selector.AddComponent<PlaceableSelector>(), "uiColorSettings", ScriptableObject.CreateInstance<UIColorSettings>());
            selector.SetActive(true);

            AimLine();
            // With the player at (2, 2), the aim point (4.5, 2.5) is about 2.55 away, inside the
            // 3-unit reach.
            Player(new Vector2(2f, 2f));
            Inv.MainInventory.SetStack(0, Stack(torch, 3));
            Aim(new Vector2(4.5f, 2.5f));
            EngineHost.Step(40);
            Click();
            // One torch is used, taking the stack from 3 to 2, and exactly one entity appears in
            // the chunk at the aim point.
            Assert.Equal(2, Inv.MainInventory.GetSlot(0).ItemStack.StackSize);
            var entities = level.GetChunk(new ChunkPosition(0, 0)).EntityList;
            Assert.Single(entities);
            Assert.True(Vector2.Distance(new Vector2(4.5f, 2.5f), GameObject.Find("Placed Torch(Clone)").transform.position) < 0.01f);

            // Each wait of 70 steps is longer than the 40 the first placement needed, so every
            // refused click below fails for the reason its comment gives, not because the torch
            // was not ready.
            EngineHost.Step(70);
            Click(); // the tile is taken by the torch
            Aim(new Vector2(-0.5f, 2.5f));
            // The point (-0.5, 2.5) is about 2.55 from the player and so within reach, which
            // leaves being outside the level as the only reason to refuse it.
            EngineHost.Step(70);
            Click(); // outside the level
            // The point (3.5, 2.5) is free floor about 1.58 from the player, so once the zone is
            // set to Wall, the zone alone refuses it.
            Set(torchEntity, "placeableZone", PlaceableZone.Wall);
            Aim(new Vector2(3.5f, 2.5f));
            EngineHost.Step(70);
            Click(); // a wall item on open floor
            // None of the three clicks placed anything: the stack still holds 2 and the chunk
            // still has one entity.
            Assert.Equal(2, Inv.MainInventory.GetSlot(0).ItemStack.StackSize);
            Assert.Single(entities);
        }
    }
}
