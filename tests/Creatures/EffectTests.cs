// J21 Effects: the EffectHandler adds, refreshes and ends effects; bleed hurts over time, slowing changes the player's walk speed and restores it.
using BelowTheStone.EntityEffects;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class EffectTests : CreatureTest
    {
        [Fact]
        public void BleedHurtsOverTimeSlowingHalvesTheWalkAndBothEndWhenTheirTimeRunsOut()
        {
            var player = Player(new Vector2(0, 0));
            var effects = player.GetComponent<EffectHandler>();
            var mover = player.GetComponent<CharacterMover>();
            var bleed = Set(Set(Asset<BleedEffect>("bleed", "Effect"), "bleedDamage", 5f), "damageRate", 2f);
            var slow = Set(Asset<GeneralSlowingEffect>("slow", "Effect"), "slownessFactor", 0.5f);
            var glowVisual = new GameObject("Glow Light");
            glowVisual.SetActive(false);
            EngineHost.RegisterAsset("Glow Light", glowVisual);
            glowVisual.SetActive(true);
            var glow = Set(Asset<GlowEffect>("glow", "Effect"), "visualPrefab", glowVisual);

            HostInput.Press("<Keyboard>/d");
            EngineHost.Step(2);
            Assert.Equal(3f, mover.TargetVelocity.x, 3);

            effects.AddEffect(bleed, 1.1f);
            effects.AddEffect(slow, 1.1f);
            effects.AddEffect(glow, 1.1f);
            EngineHost.Step(2);
            Assert.Equal(1.5f, mover.TargetVelocity.x, 3);
            Assert.NotNull(player.transform.Find("Glow Light(Clone)"));

            EngineHost.Step(36); // 0.63 s: one bleed tick every 0.5 s
            Assert.Equal(95, player.Health.value);
            effects.AddEffect(slow, 1.1f); // refreshed, not stacked
            EngineHost.Step(36); // 1.23 s: bleed and glow have ended after two ticks, slowing runs on
            Assert.Equal(90, player.Health.value);
            Assert.Single(effects.AppliedEffects);
            Assert.Null(player.transform.Find("Glow Light(Clone)"));
            Assert.Equal(1.5f, mover.TargetVelocity.x, 3);

            EngineHost.Step(40);
            Assert.Empty(effects.AppliedEffects);
            Assert.Equal(3f, mover.TargetVelocity.x, 3);
            Assert.Equal(90, player.Health.value);
        }
    }
}
