/*
 * A component that owns the effects currently on a creature. It updates each effect every frame,
 * discards those that have gone inactive, and adds or refreshes effects by type. In Awake it looks
 * up the CreatureObject on the same GameObject, which effect logic such as bleeding uses to deal
 * damage.
 */
using BelowTheStone.Databases;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    public class EffectHandler : MonoBehaviour
    {
        List<AppliedEffect> appliedEffects;

        private CreatureObject thisCreature;

        public CreatureObject Creature => thisCreature;

        public IReadOnlyList<AppliedEffect> AppliedEffects => appliedEffects;

        private void Awake()
        {
            appliedEffects = new List<AppliedEffect>(4);

            thisCreature = GetComponent<CreatureObject>();
        }

        private void Update()
        {
            // Updating all effects first and removing them afterwards avoids changing the list
            // while indexing it. An effect that ends this frame has already run OnEffectRemoved
            // before RemoveAll drops it.
            for (int i = 0; i < appliedEffects.Count; i++)
            {
                var appliedEffect = appliedEffects[i];

                appliedEffect.Update();
            }

            appliedEffects.RemoveAll((eff) => { return !eff.Active; });
        }

        /// <summary>
        /// Reapplying a type that is already present only resets its timer to the default duration.
        /// It does not stack, create new logic or call OnEffectAdded again.
        /// </summary>
        public void AddEffect(EffectType effectType)
        {
            var effect = FindEffectOfType(effectType);
            if (effect != null)
            {
                effect.EffectTimer = effectType.DefaultDuration;
            }
            else
            {
                AppliedEffect appliedEffect = new AppliedEffect(effectType);
                appliedEffects.Add(appliedEffect);
                appliedEffect.OnEffectAdded(this);
            }
        }

        public void AddEffect(EffectType effectType, float duration)
        {
            var effect = FindEffectOfType(effectType);
            if (effect != null)
            {
                effect.EffectTimer = duration;
            }
            else
            {
                AppliedEffect appliedEffect = new AppliedEffect(effectType, duration);
                appliedEffects.Add(appliedEffect);
                appliedEffect.OnEffectAdded(this);
            }
        }

        /// <summary>
        /// Follows the same refresh rule, and the level is overwritten on refresh. A new effect
        /// gets its level before OnEffectAdded, so the logic sees it.
        /// </summary>
        public void AddEffect(EffectType effectType, float duration, int effectLevel)
        {
            var effect = FindEffectOfType(effectType);
            if (effect != null)
            {
                effect.EffectTimer = duration;
                effect.EffectLevel = effectLevel;
            }
            else
            {
                AppliedEffect appliedEffect = new AppliedEffect(effectType, duration);
                appliedEffect.EffectLevel = effectLevel;
                appliedEffects.Add(appliedEffect);
                appliedEffect.OnEffectAdded(this);
            }
        }


        /// <summary>
        /// A linear scan matching the type with ==. At most one effect per type exists, because
        /// every AddEffect goes through this lookup.
        /// </summary>
        private AppliedEffect FindEffectOfType(EffectType effectType)
        {
            for (int i = 0; i < appliedEffects.Count; i++)
            {
                if (appliedEffects[i].EffectType == effectType)
                {
                    return appliedEffects[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Looks the effect up by name in EntityEffectsDB and applies it with its default duration.
        /// </summary>
        public void TestEffect(string effectName)
        {
            AddEffect(EntityEffectsDB.GetEffect(effectName));
        }
    }
}
