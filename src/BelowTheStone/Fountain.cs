/*
 * Tints a fountain's water, light and particles to match the first effect it grants, and applies
 * its healing and effects to a creature on request. Awake finds the visual parts by child name
 * under an "effect holder" child, and Start picks the color and pushes it out through UpdateColor.
 * ApplyEffects is the entry point for whatever triggers the fountain, and ApplyEffectsToPlayer
 * aims it at the local player.
 */
using BelowTheStone.EntityEffects;
using BelowTheStone.InventorySystem;
using UnityEngine;

namespace BelowTheStone
{
    public class Fountain : MonoBehaviour
    {
        public EffectType[] effectTypes;
        public int instantHealthRecovery;

        private Color effectColor;
        private SpriteRenderer waterSpriteRenderer;
        private UnityEngine.Rendering.Universal.Light2D waterLight;
        private ParticleSystem idleParticleSystem;
        private ParticleSystem activateParticleSystem;

        private void Awake()
        {
            // Lookups use exact child names, so renaming a child in the prefab breaks these
            // references.
            Transform effectHolder = transform.Find("effect holder");
            waterSpriteRenderer = effectHolder.Find("water").GetComponent<SpriteRenderer>();
            waterLight = effectHolder.Find("water").GetComponent<UnityEngine.Rendering.Universal.Light2D>();
            idleParticleSystem = effectHolder.Find("particles").GetComponent<ParticleSystem>();
            activateParticleSystem = effectHolder.Find("burst particles").GetComponent<ParticleSystem>();
        }

        private void Start()
        {
            // With no effect types the color stays at the default Color, fully transparent black.
            if (effectTypes != null && effectTypes.Length > 0)
            {
                effectColor = effectTypes[0].EffectIconColor;
            }
            UpdateColor();
        }

        private void UpdateColor()
        {
            Color waterColor = effectColor;
            // The water keeps its own alpha so only its hue follows the effect; the light and both
            // particle systems take the color as is.
            waterColor.a = waterSpriteRenderer.color.a;
            waterSpriteRenderer.color = waterColor;
            waterLight.color = effectColor;
            var main = idleParticleSystem.main;
            main.startColor = new ParticleSystem.MinMaxGradient(effectColor);
            var main2 = activateParticleSystem.main;
            main2.startColor = new ParticleSystem.MinMaxGradient(effectColor);
        }

        public void ApplyEffectsToPlayer()
        {
            ApplyEffects(PlayerObject.Client.CreatureLogic);
        }

        public void ApplyEffects(CreatureObject creatureObject)
        {
            // Healing is applied before any effect, and only for positive amounts.
            if (instantHealthRecovery > 0)
            {
                creatureObject.Health.AddHealth(instantHealthRecovery);
            }

            foreach (EffectType effectType in effectTypes)
            {
                // An entry is skipped when the creature has no effect handler or the entry itself
                // is null.
                if (creatureObject.EffectHandler != null && effectType != null)
                {
                    creatureObject.EffectHandler.AddEffect(effectType);
                }
            }
        }
    }
}
