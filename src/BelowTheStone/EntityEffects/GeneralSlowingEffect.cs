/*
 * Scales the affected creature's movement by a serialized factor when the effect is added. It
 * applies the reciprocal of that factor when the effect is removed, so the two calls pair up.
 * Nothing happens per frame.
 */
using System.Text;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    public class GeneralSlowingEffect : EffectType
    {
        [SerializeField] float slownessFactor = 0.50f;

        public override EffectType.Logic CreateEffectLogic()
        {
            return new SlowingLogic(this);
        }

        public class SlowingLogic : EffectType.Logic<GeneralSlowingEffect>
        {
            public SlowingLogic(GeneralSlowingEffect slowing) : base(slowing)
            {
            }

            public override void OnEffectAdded(AppliedEffect effect, EffectHandler affectedObject)
            {
                affectedObject.Creature.ApplyMovementFactor(effectType.slownessFactor);
            }

            public override void OnEffectRemoved(AppliedEffect effect, EffectHandler affectedObject)
            {
                // Passes the reciprocal of the factor used on add, so the default 0.5 becomes 2.
                // The factor must be nonzero for this division.
                affectedObject.Creature.ApplyMovementFactor(1 / effectType.slownessFactor);
            }

            public override void OnUpdateEffect(AppliedEffect effect, EffectHandler affectedObject)
            {
            }
        }

        public override void AppendStatsToString(StringBuilder sb)
        {
            // P1 formats the raw factor as a percentage, so the default 0.5 is shown as 50.0 %.
            sb.AppendFormat("Slows player down by {0:P1}", slownessFactor);
        }
    }
}
