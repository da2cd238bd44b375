// J22 Traps and attacks: a floor-spike trap springs and rearms by itself and hurts who steps in; an attack line sweeps
// ahead hurting the other team; an attack area drops its entities on open tiles around its target; an explosion breaks
// the blocks within its blast.
using System.Collections.Generic;
using System.Linq;
using BelowTheStone.LevelSystem;
using BelowTheStone.Util;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Each test builds its objects inactive, sets their serialized fields by name through Set, and
    /// only then activates them. Unity runs Awake and OnEnable on activation, so the components
    /// start up with their wiring already in place.
    /// </summary>
    public class TrapAndAttackTests : CreatureTest
    {
        [Fact]
        public void FloorSpikesCycleAndHurtAndAnAttackLineHurtsOnlyTheOtherTeam()
        {
            // The player gets 100 health at the origin, in the same cell as the trap placed at (0,
            // 0), so the trap's trigger overlaps it as soon as physics steps.
            var player = Player(new Vector2(0, 0), 100);
            var trap = Inactive("Floor Spikes", 0, 0);
            trap.AddComponent<BoxCollider2D>().isTrigger = true;
            var anim = trap.AddComponent<SpriteAnimation>();
            anim.spriteRenderer = trap.AddComponent<SpriteRenderer>();
            // The trap gets three named animations (idle, up and down) of two sprites each. The
            // asserts read the active animation's name to follow the trap's state.
            foreach (string name in new[] { "idle", "up", "down" })
                anim.animations.Add(new SpriteAnimationData { name = name, speed = 10, frames = LevelContent.Sprites(2).ToList() });
            var spikes = trap.AddComponent<FloorSpikeTrap>();
            Set(spikes, "spriteAnimation", anim);
            Set(spikes, "autoSpring", true);
            Set(spikes, "autoRearm", true);
            // A 0.5 s delay is 30 steps at the 60 steps per second these tests use, where 66 steps
            // make 1.1 s. The trap therefore switches state every 30 steps.
            Set(spikes, "springDelay", 0.5f);
            Set(spikes, "rearmDelay", 0.5f);
            trap.SetActive(true);
            Assert.Equal("idle", anim.ActiveAnimation.name);
            // Within two steps the trap has sprung on the player standing in it: it is up and has
            // dealt its damage, taking 100 to 92.
            EngineHost.Step(2);
            Assert.Equal(92, player.Health.value); // stepped in: 8 damage
            Assert.Equal("up", anim.ActiveAnimation.name);
            // After 0.5 s it rearms to down, and after another 0.5 s it springs up again without
            // any outside call.
            EngineHost.Step(30);
            Assert.Equal("down", anim.ActiveAnimation.name);
            EngineHost.Step(30);
            Assert.Equal("up", anim.ActiveAnimation.name);
            // The trap is removed so it stops hurting the player during the second half of the
            // test.
            Object.Destroy(trap);

            // an enemy's line from the left sweeps over the rat (its team, spared) and the player, spawning its sparks
            var rat = Creature("Rat", new Vector2(1.5f, 2), 50).GetComponent<CreatureObject>();
            // Along y = 2 the line starts at x = -1 and its vector (6, 0, 0) reaches x = 5. It
            // therefore passes the rat at x = 1.5 and the player at x = 3.
            player.transform.position = new Vector3(3, 2, 0);
            var go = Inactive("Attack Line", -1, 2);
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            var line = go.AddComponent<AttackLine>();
            line.team = AttackLine.Team.enemy;
            line.attackVector = new Vector3(6, 0, 0);
            line.attackTraversalSpeed = 3;
            line.damage = 15;
            line.effectPrefab = Prefab("Spark");
            go.SetActive(true);
            // 160 steps are about 2.7 s, enough for the line to cross and be removed.
            EngineHost.Step(160);
            // 92 after the spikes, minus the line's 15, gives 77.
            Assert.Equal(77, player.Health.value);
            // The rat is on the line's team (enemy), so its 50 health is untouched.
            Assert.Equal(50, rat.Health.value);
            // Unity's overloaded == returns true for a destroyed object, so this detects removal.
            Assert.True(go == null, "the line is gone after its time");
            // A range is used because the number of sparks depends on how many steps the sweep
            // overlaps.
            Assert.InRange(Live("Spark(Clone)").Count, 11, 14);
        }

        [Fact]
        public void AnAttackAreaSpawnsOnOpenTilesAndAnExplosionBreaksTheBlocksInItsBlast()
        {
            // The player stands at (-2.5, 0.5), in the open half of the cave, away from the rock
            // quarter.
            var player = Player(new Vector2(-2.5f, 0.5f));
            Level level = Cave(player.transform, (x, y) => x >= 0 && y <= 0); // rock in the lower right quarter
            var prefab = Inactive("Falling Rock", 0, 0);
            prefab.AddComponent<EntityObject>();
            // The prefab is registered under the name Falling Rock, and the entity type's variant
            // list points to that same object.
            EngineHost.RegisterAsset("Falling Rock", prefab);
            prefab.SetActive(true);
            var rockType = Asset<EntityType>("falling_rock", "Entity");
            Set(rockType, "entityPrefabVariants", new List<GameObject> { prefab });
            Register(rockType);

            // The area is added to an active object, but Unity runs Start only on the next step,
            // so the fields set below are in place before it uses them.
            var go = new GameObject("Attack Area");
            var area = go.AddComponent<AttackArea>();
            area.targetObject = player.gameObject;
            area.attackEntities = new List<PickableItem<EntityType>> { new PickableItem<EntityType> { item = rockType } };
            // The area has radius 4, lasts 1 s and attacks every 0.1 s with exactly 3 rocks. That
            // gives roughly 10 attacks of 3, so at most about 30 rocks, and the assert allows 10
            // to 30.
            area.radius = 4;
            area.duration = 1;
            area.attackDelayMin = area.attackDelayMax = 0.1f;
            area.objectsPerAttackMin = area.objectsPerAttackMax = 3;
            // 70 steps are about 1.17 s, past the area's 1 s duration.
            EngineHost.Step(70);
            Assert.True(go == null, "the area is gone after its time");
            // FindObjectsOfTypeAll also returns inactive objects, so only active entities of the
            // rock type are counted.
            var rocks = Resources.FindObjectsOfTypeAll<EntityObject>().Where(e => e != null && e.gameObject.activeInHierarchy
                && e.EntityData.EntityType == rockType).Select(e => (Vector2)e.transform.position).ToList();
            Assert.InRange(rocks.Count, 10, 30);
            foreach (var p in rocks)
            {
                Assert.True(level.GetTile(new BlockPosition(p)).BlockState.IsAir, "in rock at " + p);
                // Every rock must lie within the radius of 4 around the player, with 0.01 of
                // tolerance.
                Assert.InRange(Vector2.Distance(p, new Vector2(-2.5f, 0.5f)), 0, 4.01f);
            }
            // Thirty steps later the count is unchanged, so nothing spawns once the area is gone.
            EngineHost.Step(30);
            Assert.Equal(rocks.Count, Resources.FindObjectsOfTypeAll<EntityObject>().Count(e => e != null && e.gameObject.activeInHierarchy && e.EntityData.EntityType == rockType));

            // a bomb on the rock's corner breaks the blocks within 0.9 of its radius, not those beyond
            Set(State, "soundBank", ScriptableObject.CreateInstance<SoundBank>()); // the scene's game state holds it
            // The bomb sits at (1.5, 1.5) with a blast radius of 2.5; 0.9 of that is 2.25. Taking
            // tile centres at +0.5, tile (3, 0) is √5 ≈ 2.24 away (inside), while (4, 0) is √10 ≈
            // 3.16 away (outside).
            var bomb = Inactive("Bomb", 1.5f, 1.5f);
            var blast = bomb.AddComponent<CircleCollider2D>();
            blast.isTrigger = true;
            blast.radius = 2.5f;
            var sound = new GameObject("Sound", typeof(AudioSource), typeof(SoundEffectPlayer));
            sound.transform.parent = bomb.transform;
            var explosion = bomb.AddComponent<Explosion>();
            var boom = ScriptableObject.CreateInstance<SoundEffectGroup>();
            // The clip has 4410 mono samples at 44100 Hz, which is 0.1 s.
            Set(boom, "audioClips", new List<AudioClip> { AudioClip.Create("boom", 4410, 1, 44100, false) });
            // With timedExplosion off, the test sets off the blast itself by calling Explode2.
            Set(explosion, "timedExplosion", false);
            Set(explosion, "explosionSound", boom);
            Set(explosion, "soundPlayer", sound.GetComponent<SoundEffectPlayer>());
            Set(explosion, "explosionParticleSystem", Prefab("Blast"));
            Set(explosion, "blastArea", blast);
            bomb.SetActive(true);
            // One step lets the bomb's components start before Explode2 is called.
            EngineHost.Step(1);
            explosion.Explode2();
            EngineHost.Step(2);
            bool Air(int x, int y) => level.GetTile(new BlockPosition(x, y)).BlockState.IsAir;
            Assert.True(Air(1, 0) && Air(2, 0) && Air(1, -1) && Air(3, 0), "broken within 2.25");
            Assert.False(Air(4, 0) || Air(1, -3) || Air(3, -2), "beyond the blast");
        }

    }
}
