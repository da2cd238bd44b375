// J22 Projectiles, areas and traps: a creature's shot flies past its own team and hurts the player; the fire cannon burns what stands in it.
using BehaviorDesigner.Runtime;
using BelowTheStone.EntityEffects;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Tests a creature's shot and the fire cannon by stepping the scene. Bolt builds a projectile
    /// object and registers it and its impact as assets by name. The goblin's FireProjectile task
    /// then spawns a copy of the bolt, and the test finds that copy by its clone name. The fire
    /// cannon test only counts the health lost while its trigger box covers the player.
    /// </summary>
    public class ProjectileTests : CreatureTest
    {
        [Fact]
        public void CreatureShotFliesPastItsTeamAndHurtsAndBleedsThePlayer()
        {
            // The bleed does 5 damage at a rate of 1, and the bolt applies it on hit.
            var bleed = Set(Set(Asset<BleedEffect>("bleed", "Effect"), "bleedDamage", 5f), "damageRate", 1f);
            var bolt = Bolt(Projectile.Team.enemy, bleed);
            var player = Player(new Vector2(5, 0));
            // The allied rat stands on the line between the goblin and the player, so the bolt
            // must pass it.
            var ally = Creature("Rat", new Vector2(2.5f, 0), 20);
            var goblin = Creature("Goblin", new Vector2(0, 0), 20);
            // The shot's 7 damage is where the expected 93 comes from.
            var fire = new FireProjectile { projectile = bolt, target = player.gameObject, spawnPosition = new Vector2(0.5f, 0), damage = 7 };
            Run(goblin, fire);

            EngineHost.Step(1);
            // The tree is stopped after one frame, so only the bolt fired in that frame is
            // checked.
            goblin.GetComponent<BehaviorTree>().DisableBehavior();
            var shot = GameObject.Find("Bolt(Clone)");
            Assert.NotNull(shot);
            // Forty frames give a bolt at base speed 8 time to cover the 4.5 units to the player.
            EngineHost.Step(40);

            Assert.Equal(20, ally.GetComponent<CreatureObject>().Health.value);
            // 100 - 7: only the bolt's damage has landed by now.
            Assert.Equal(93, player.Health.value);
            Assert.Contains(player.GetComponent<EffectHandler>().AppliedEffects, e => e.EffectType == bleed);
            // The hit is expected to destroy the bolt; Unity's == then reports it as null.
            Assert.True(shot == null, "the bolt is gone after its hit");
        }

        [Fact]
        public void FireCannonBurnsWhatStandsInItWhileOn()
        {
            var player = Player(new Vector2(0, 0));
            var cannonObj = new GameObject("Fire Cannon");
            cannonObj.SetActive(false);
            cannonObj.transform.position = new Vector3(0, 0, 0);
            var area = cannonObj.AddComponent<BoxCollider2D>();
            area.isTrigger = true;
            area.size = new Vector2(2, 2);
            var cannon = cannonObj.AddComponent<FireCannon>();
            // The cannon does 3 damage, off for 0.1 s and on for 0.6 s.
            Set(cannon, "damage", 3);
            Set(cannon, "durationOff", 0.1f);
            Set(cannon, "durationOn", 0.6f);
            Set(cannon, "enableColliderOffset", 0.14f);
            Set(cannon, "collider", area);
            Set(cannon, "lightSource", cannonObj.AddComponent<UnityEngine.Rendering.Universal.Light2D>());
            Set(cannon, "particles", cannonObj.AddComponent<ParticleSystem>());
            Set(cannon, "creatureEffectData", ScriptableObject.CreateInstance<CreatureEffectData>());
            cannonObj.SetActive(true);

            EngineHost.Step(40);
            Assert.True(player.Health.value < 100, "burnt by the cannon");
            // Since 100 leaves remainder 1 when divided by 3, health that has lost only whole
            // steps of 3 keeps that remainder.
            Assert.True(player.Health.value % 3 == 1, "in steps of 3: " + player.Health.value);
        }

        /// <summary>A straight-flying bolt prefab as the editor holds it.</summary>
        private static GameObject Bolt(Projectile.Team team, EffectType effect)
        {
            // The impact object is registered as an asset while inactive, then switched on.
            var impact = new GameObject("Impact");
            impact.SetActive(false);
            EngineHost.RegisterAsset("Impact", impact);
            impact.SetActive(true);
            var hitSound = ScriptableObject.CreateInstance<SoundEffectGroup>();
            // The single clip is 0.1 s long (4410 samples at 44100 Hz).
            Set(hitSound, "audioClips", new System.Collections.Generic.List<AudioClip> { AudioClip.Create("hit", 4410, 1, 44100, false) });

            var go = new GameObject("Bolt");
            go.SetActive(false);
            go.AddComponent<Rigidbody2D>();
            var col = go.AddComponent<CircleCollider2D>();
            col.isTrigger = true;
            col.radius = 0.1f;
            var topDown = go.AddComponent<TopDownConstraint>();
            var sprite = new GameObject("Sprite");
            sprite.transform.parent = go.transform;
            var sound = new GameObject("Sound", typeof(AudioSource));
            sound.transform.parent = go.transform;
            sound.AddComponent<SoundEffectPlayer>();
            var projectile = go.AddComponent<Projectile>();
            Set(projectile, "team", team);
            Set(projectile, "baseSpeed", 8f);
            Set(projectile, "lifetime", 3f);
            Set(projectile, "topDown", topDown);
            Set(projectile, "spriteRenderer", sprite);
            Set(projectile, "hitCollider", col);
            Set(projectile, "hitSound", hitSound);
            Set(projectile, "impactParticlePrefab", impact);
            Set(projectile, "applyEffectOnHit", effect);
            // Registering under "Bolt" means spawned copies are named "Bolt(Clone)", which is the
            // name the test looks up.
            EngineHost.RegisterAsset("Bolt", go);
            go.SetActive(true);
            return go;
        }
    }
}
