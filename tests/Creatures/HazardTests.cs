// J22 Areas, traps and world objects: damage areas, spikes and ceiling rocks hurt what stands in them; an explosion hurts by
// distance; a breakable drops its loot, a pushed boulder rolls to a wall, a plant is picked once.
using System.Collections.Generic;
using System.Linq;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Hazard tests that build each hazard's components by hand, step the engine a set number of
    /// frames and then check health values, destroyed objects and spawned clones. The Area, Spikes
    /// and CeilingRock helpers wire up the components as their prefabs would, and Drops turns
    /// active entity objects into item types so loot can be compared as arrays. Each test shares
    /// one scene, so a later step sees what earlier steps did: the last area check depends on where
    /// the falling rock left the rat and on the rat's health after it.
    /// </summary>
    public class HazardTests : CreatureTest
    {
        [Fact]
        public void DamageAreasAndTrapsHurtWhatStandsInThem()
        {
            // The player stands at the origin with 100 health and the rat 2 units to the right
            // with 50. The assertions below treat Area's 20 and 4 as full damage and radius, so
            // distance 2 is half the radius.
            var player = Player(new Vector2(0, 0), 100);
            var rat = Creature("Rat", new Vector2(2, 0), 50).GetComponent<CreatureObject>();

            // an enemy's area: full damage at its centre, its own team (the rat) spared; one hit, then gone
            var area = Area(AreaDamageDealer.Team.enemy);
            // Six frames are enough to pass the 0.05 s delayBeforeTrigger that Area sets.
            EngineHost.Step(6);
            // 100 - 20: the player at the area's centre takes the full 20.
            Assert.Equal(80, player.Health.value);
            Assert.Equal(50, rat.Health.value);
            // Only the dealer component is checked, so the area's GameObject may still exist after
            // its single hit.
            Assert.Null(area.GetComponent<AreaDamageDealer>());
            // A neutral area spares no team, so this time the rat is hit as well.
            Area(AreaDamageDealer.Team.neutral);
            EngineHost.Step(6);
            // 80 - 20 = 60 at the centre again.
            Assert.Equal(60, player.Health.value);
            Assert.Equal(40, rat.Health.value); // half the damage at half the radius

            // cycling spikes under the player hurt only while up
            var spikes = Spikes(new Vector2(0, 0));
            // The test reads the trigger's enabled flag as the spikes' up state.
            var trigger = spikes.GetComponent<Collider2D>();
            // health holds the last value seen, so each change is checked as one separate hit.
            int health = player.Health.value, hits = 0;
            for (int i = 0; i < 200; i++)
            {
                EngineHost.Step(1);
                if (player.Health.value != health)
                {
                    // Every loss of health must fall in a frame where the trigger is on, and must
                    // be exactly 10.
                    Assert.True(trigger.enabled, "hurt while the spikes are down");
                    Assert.Equal(health - 10, player.Health.value);
                    health = player.Health.value;
                    hits++;
                }
                // While the spikes sit on the Floor sorting layer (down), their trigger must be
                // off.
                if (spikes.GetComponent<SortingGroup>().sortingLayerName == "Floor")
                    Assert.False(trigger.enabled);
            }
            // A range rather than a count leaves room for wherever the up/down cycle stands when
            // the 200 frames end.
            Assert.InRange(hits, 2, 4);
            // Removing the spikes keeps them from adding damage to the player during the exact
            // 20-point check at the end.
            Object.Destroy(spikes);

            // a falling ceiling rock hits the rat below it once and breaks into its debris
            var debris = Prefab("Debris");
            // The rock hangs over the rat at x = 2. Its trap is given 22 damage in CeilingRock.
            var rock = CeilingRock(new Vector2(2, 0), debris);
            EngineHost.Step(150);
            // 40 - 22 = 18, so the rat is hit once.
            Assert.Equal(18, rat.Health.value);
            Assert.Single(Live("Debris(Clone)"));
            // Unity's overloaded == reports a destroyed object as null, so the held reference can
            // be tested this way.
            Assert.True(rock == null, "the rock is gone");

            // an area with no push that kills what stands in it ends its frame, and hurts the others in it once
            var bat = Creature("Bat", new Vector2(1, 0), 5).GetComponent<CreatureObject>();
            // The player's health is taken here so the area's hit can be measured on its own.
            health = player.Health.value;
            Area(AreaDamageDealer.Team.neutral);
            EngineHost.Step(6);
            // The bat has 5 health, which the 20-point area is expected to kill at distance 1.
            Assert.False(bat.IsAlive);
            // The player at the centre still loses exactly the full 20, once.
            Assert.Equal(health - 20, player.Health.value);
            Assert.Equal(9, rat.Health.value); // the rock nudged it just past half the radius: 9 of the 20
        }

        [Fact]
        public void ExplosionHurtsByDistanceAndIsGoneAfterIt()
        {
            // The player is 1 unit from the bomb and the rat 2 units from it. The far rat, 6 units
            // away, lies outside the blast radius of 4.
            var player = Player(new Vector2(1, 0), 100);
            var rat = Creature("Rat", new Vector2(-2, 0), 50).GetComponent<CreatureObject>();
            var far = Creature("Far Rat", new Vector2(6, 0), 50).GetComponent<CreatureObject>();
            var bomb = Inactive("Bomb", 0, 0);
            var blast = bomb.AddComponent<CircleCollider2D>();
            blast.isTrigger = true;
            // The radius of 4 is the divisor in the expected damage, maxDamage * (1 - distance /
            // 4).
            blast.radius = 4;
            var sound = new GameObject("Sound", typeof(AudioSource), typeof(SoundEffectPlayer));
            sound.transform.parent = bomb.transform;
            var explosion = bomb.AddComponent<Explosion>();
            Set(explosion, "explosionDelay", 0.5f);
            Set(explosion, "maxDamage", 40f);
            Set(explosion, "breakBlocks", false);
            Set(explosion, "blastArea", blast);
            Set(explosion, "soundPlayer", sound.GetComponent<SoundEffectPlayer>());
            var boom = ScriptableObject.CreateInstance<SoundEffectGroup>();
            // A single 0.1 s clip (4410 samples at 44100 Hz) gives the sound group something to
            // play.
            Set(boom, "audioClips", new List<AudioClip> { AudioClip.Create("boom", 4410, 1, 44100, false) });
            Set(explosion, "explosionSound", boom);
            Set(explosion, "explosionParticleSystem", Prefab("Blast"));
            // Every field is set before activation, because Unity runs Awake and OnEnable on an
            // inactive object's components only once it becomes active.
            bomb.SetActive(true);

            // Twenty frames fall short of the 0.5 s explosionDelay, so no one is hurt yet; the
            // next twenty pass it.
            EngineHost.Step(20);
            Assert.Equal(100, player.Health.value);
            EngineHost.Step(20);
            Assert.Equal(70, player.Health.value); // 40 * (1 - 1/4)
            Assert.Equal(30, rat.Health.value);    // 40 * (1 - 2/4)
            // Outside the radius, the far rat keeps all of its 50.
            Assert.Equal(50, far.Health.value);
            EngineHost.Step(40);
            // The bomb is expected to destroy itself within 40 more frames.
            Assert.True(bomb == null, "the bomb is gone");
            Assert.Equal(13, Live("Blast(Clone)").Count);
        }

        [Fact]
        public void BreakableDropsItsLootBoulderRollsToAWallAndAPlantIsPickedOnce()
        {
            ItemDropEntity();
            var player = Player(new Vector2(-3, 0));
            var shard = Asset<ItemType>("shard", "Item");
            var herb = Asset<ItemType>("herb", "Item");
            var crate = Inactive("Crate", -2, 0);
            crate.layer = LayerMask.NameToLayer("Hitbox");
            crate.AddComponent<BoxCollider2D>();
            crate.AddComponent<DamageReciever>();
            var breakable = crate.AddComponent<BreakableObject>();
            // The crate has 10 health and each melee attack does 6, so the first hit leaves 4 and
            // the second breaks it.
            Set(breakable, "health", new Health(10));
            var loot = new WeightedLoot();
            // A single group with chance 1 and amount 2 should yield exactly two shards.
            Set(loot, "groups", new[] { new WeightedLoot.LootGroup { items = new[] { shard }, chance = 1, amount = 2 } });
            Set(breakable, "loot", loot);
            Set(breakable, "spriteRenderer", crate.AddComponent<SpriteRenderer>());
            crate.SetActive(true);
            EngineHost.Step(1);
            CombatLogic.MeleeAttack(player.gameObject, crate, Vector2.right, 6, false);
            EngineHost.Step(1);
            // After the first hit (10 - 6 = 4 left), nothing has dropped.
            Assert.Empty(Drops());
            CombatLogic.MeleeAttack(player.gameObject, crate, Vector2.right, 6, false);
            EngineHost.Step(2);
            Assert.True(crate == null, "the crate is broken");
            Assert.Equal(new[] { shard, shard }, Drops());

            // the boulder pushed from its left rolls right until the wall ahead
            State.gameDefines.layers.walls = LayerMask.GetMask("Level");
            var wall = new GameObject("Wall", typeof(BoxCollider2D));
            wall.layer = LayerMask.NameToLayer("Level");
            // The wall sits in the boulder's row (y = 3) at x = 8. A new BoxCollider2D is 1 unit
            // wide, so the wall's left face is at 7.5.
            wall.transform.position = new Vector3(8, 3, 0);
            var boulder = Inactive("Boulder", 1, 3);
            var pushable = boulder.AddComponent<Pushable>();
            Set(pushable, "collisionCollider", boulder.AddComponent<BoxCollider2D>());
            var rolling = boulder.AddComponent<CircleCollider2D>();
            rolling.isTrigger = true;
            Set(pushable, "triggerCollider", rolling);
            Set(pushable, "damageReciever", boulder.AddComponent<DamageReciever>());
            boulder.SetActive(true);
            EngineHost.Step(1);
            // The push comes from (0, 3.2), to the left of the boulder at (1, 3), so the boulder
            // should roll to the right.
            pushable.Push(new Vector3(0, 3.2f, 0));
            // x keeps the last position read before the frame in which the boulder is destroyed.
            // The loop stops after 120 frames or once the boulder is gone.
            float x = 1;
            for (int i = 0; i < 120 && boulder != null; i++)
            {
                x = boulder.transform.position.x;
                EngineHost.Step(1);
            }
            Assert.True(boulder == null, "the boulder broke at the wall");
            // Between 6.5 and 7.4 means the boulder broke just short of the wall's face at 7.5.
            Assert.InRange(x, 6.5f, 7.4f);

            // a picked plant drops its herb, shows the picked sprite and can't be picked again
            var plant = Inactive("Plant", 0, -3);
            var variants = plant.AddComponent<StaticCaveEntity>();
            // The plant gets two variants, and its EntityVariant picks the index used for the
            // picked sprite below.
            Set(variants, "defaultSpriteVariants", LevelContent.Sprites(2));
            Set(variants, "mainSpriteRenderer", plant.AddComponent<SpriteRenderer>());
            var pickable = plant.AddComponent<PickablePlantEntity>();
            Set(pickable, "pickedItemDrop", herb);
            Set(pickable, "plantSpriteVariants", LevelContent.Sprites(2));
            Set(pickable, "pickedSpriteVariants", LevelContent.Sprites(2));
            Set(pickable, "mainSpriteRenderer", plant.GetComponent<SpriteRenderer>());
            var interactor = plant.AddComponent<Interactor>();
            Set(interactor, "interactCollider", plant.AddComponent<BoxCollider2D>());
            interactor.enabled = false;
            plant.SetActive(true);
            EngineHost.Step(1);
            // The plant is picked twice in a row, but the assertion below expects only one herb.
            pickable.PickPlant();
            pickable.PickPlant();
            EngineHost.Step(1);
            Assert.Equal(1, Drops().Count(t => t == herb));
            // The picked sprite must be the one from pickedSpriteVariants at the plant's own
            // variant index.
            Assert.Same(((Sprite[])Get(pickable, "pickedSpriteVariants"))[variants.EntityVariant], plant.GetComponent<SpriteRenderer>().sprite);
            // After picking, the interact collider is off.
            Assert.False(interactor.GetComponent<BoxCollider2D>().enabled);
        }

        /// <summary>
        /// Builds an active trigger circle with an AreaDamageDealer on it. Callers only step frames
        /// afterwards and read health.
        /// </summary>
        private static GameObject Area(AreaDamageDealer.Team team)
        {
            var go = new GameObject("Area", typeof(CircleCollider2D));
            go.GetComponent<CircleCollider2D>().isTrigger = true;
            var area = go.AddComponent<AreaDamageDealer>();
            area.colliderDetector = go.GetComponent<CircleCollider2D>();
            area.team = team;
            area.Setup(20, 4, 0);
            area.delayBeforeTrigger = 0.05f;
            return go;
        }

        /// <summary>
        /// FindObjectsOfTypeAll also returns inactive and asset objects, so only live, active ones
        /// are kept. Each is then reduced to the item type of its drop stack.
        /// </summary>
        private static ItemType[] Drops() => Resources.FindObjectsOfTypeAll<EntityObject>().Where(e => e != null && e.gameObject.activeInHierarchy)
            .Select(e => e.EntityData.EntityProperties.GetProperty<ItemDropStack>().ItemStack.ItemType).ToArray();

        // spikes as their prefab holds them: the trigger, the up/down animation whose ends call OnUp/OnDown
        private static GameObject Spikes(Vector2 at)
        {
            // Every field is set before SetActive(true) at the end, so the trap sees them all when
            // it starts.
            var go = Inactive("Spikes", at.x, at.y);
            var trigger = go.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            var trap = go.AddComponent<SpikesTrap>();
            var anim = go.AddComponent<SpriteAnimation>();
            anim.spriteRenderer = go.AddComponent<SpriteRenderer>();
            foreach (string name in new[] { "up", "down" })
            {
                // Both clips have three frames at speed 20. Their ending is what moves the trap
                // on, so the length of the cycle follows from these values.
                var data = new SpriteAnimationData { name = name, speed = 20, frames = LevelContent.Sprites(3).ToList() };
                data.onAnimationEnd = new UnityEngine.Events.UnityEvent();
                // The end of "up" calls OnUp and the end of "down" calls OnDown.
                data.onAnimationEnd.AddListener(name == "up" ? trap.OnUp : trap.OnDown);
                anim.animations.Add(data);
            }
            Set(trap, "spriteAnimation", anim);
            Set(trap, "hurtTrigger", trigger);
            Set(trap, "sortingGroup", go.AddComponent<SortingGroup>());
            go.SetActive(true);
            return go;
        }

        // a ceiling rock as its prefab holds it: the falling rock and its shadow under one parent
        private static GameObject CeilingRock(Vector2 at, GameObject debris)
        {
            var root = Inactive("Ceiling Rock", at.x, at.y);
            new GameObject("Shadow").transform.parent = root.transform;
            var rock = new GameObject("Rock");
            rock.transform.parent = root.transform;
            rock.transform.localPosition = Vector3.zero;
            rock.AddComponent<SpriteRenderer>();
            rock.AddComponent<CircleCollider2D>().isTrigger = true;
            // The 0.3 radius is the rock's hit trigger. The rat directly below falls inside it.
            rock.GetComponent<CircleCollider2D>().radius = 0.3f;
            rock.AddComponent<TopDownConstraint>().topDownHeight = 4;
            var trap = rock.AddComponent<CeilingRockTrap>();
            // The 22 damage is the figure the rat's 40 → 18 check depends on.
            trap.damage = 22;
            trap.spawnOnBreak = new[] { debris };
            Set(trap, "ceilingParticles", rock.AddComponent<ParticleSystem>());
            root.SetActive(true);
            return root;
        }
    }
}
