// J21 Effects: regeneration heals, speed and webs change the player's walk and restore it (webs hurt too), mining speed
// raises the held pickaxe's power while it lasts.
using BelowTheStone.EntityEffects;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class StatEffectTests : CreatureTest
    {
        [Fact]
        public void RegenHealsWhileSpeedAndWebsScaleTheWalkAndWebsHurt()
        {
            var player = Player(new Vector2(0, 0));
            var effects = player.GetComponent<EffectHandler>();
            var mover = player.GetComponent<CharacterMover>();
            var regen = Set(Asset<HealthRegenEffect>("regen", "Effect"), "healAmount", 4f);
            var speed = Set(Asset<GeneralSpeedEffect>("speed", "Effect"), "moveSpeedFactor", 2f);
            var web = Set(Asset<WebbedEffect>("webbed", "Effect"), "speedLossFactor", 0.25f);
            HostInput.Press("<Keyboard>/d");
            player.GetComponent<DamageReciever>().DealDamage(30f);
            EngineHost.Step(2);
            Assert.Equal(3f, mover.TargetVelocity.x, 3);

            effects.AddEffect(speed, 2.1f);
            EngineHost.Step(2);
            Assert.Equal(6f, mover.TargetVelocity.x, 3);
            effects.AddEffect(regen, 1.1f);
            effects.AddEffect(web, 1.1f);
            EngineHost.Step(2);
            Assert.Equal(1.5f, mover.TargetVelocity.x, 3);

            EngineHost.Step(66); // 1.1 s: two heals of 4, one web hurt of 4; regen and web are over
            Assert.Equal(74, player.Health.value);
            Assert.Equal(6f, mover.TargetVelocity.x, 3);
            EngineHost.Step(66);
            Assert.Equal(74, player.Health.value);
            Assert.Empty(effects.AppliedEffects);
            Assert.Equal(3f, mover.TargetVelocity.x, 3);
        }

        [Fact]
        public void MiningSpeedRaisesThePowerOfThePickaxeHeldAndRestoresIt()
        {
            var player = Player(new Vector2(0, 0));
            var effects = player.GetComponent<EffectHandler>();
            var faster = Set(Asset<MiningSpeedEffect>("mining_speed", "Effect"), "mineSpeedMultiplier", 1.5f);
            var fastest = Set(Asset<MiningSpeedEffect>("mining_speed_2", "Effect"), "mineSpeedMultiplier", 2f);
            var stats = Set(Asset<PickaxeItemType>("pickaxe", "Item"), "pickaxePower", 4);

            // taken in hand while the effect runs: raised, then back to its own power when the effect ends
            effects.AddEffect(faster, 1f);
            EngineHost.Step(2);
            var held = new GameObject("Pickaxe");
            held.SetActive(false);
            held.transform.parent = player.transform;
            held.AddComponent<EquippedItem>().InitItemData(stats);
            held.AddComponent<MeleeWeaponLogic>().meleeHitboxCollider = held.AddComponent<BoxCollider2D>();
            var pick = held.AddComponent<ItemPickaxeLogic>();
            held.SetActive(true);
            EngineHost.Step(2);
            Assert.Equal(6, pick.pickaxeStrength);
            EngineHost.Step(60);
            Assert.Equal(4, pick.pickaxeStrength);

            // a stronger one afterwards takes its own factor
            effects.AddEffect(fastest, 1f);
            EngineHost.Step(2);
            Assert.Equal(8, pick.pickaxeStrength);
            EngineHost.Step(60);
            Assert.Equal(4, pick.pickaxeStrength);
        }
    }
}
