/*
 * Multiplies the affected creature's movement by a serialized factor while the effect is applied.
 * On removal it passes the reciprocal of that factor, so the add and remove calls pair up. Nothing
 * happens per frame.
 */
using System.Text;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    public class GeneralSpeedEffect : EffectType
    {
        [SerializeField] float moveSpeedFactor = 2.0f;

        public override EffectType.Logic CreateEffectLogic()
        {
            return new SpeedLogic(this);
        }

        public class SpeedLogic : EffectType.Logic<GeneralSpeedEffect>
        {
            public SpeedLogic(GeneralSpeedEffect speed) : base(speed)
            {
            }

            public override void OnEffectAdded(AppliedEffect effect, EffectHandler affectedObject)
            {
                affectedObject.Creature.ApplyMovementFactor(effectType.moveSpeedFactor);
            }

            public override void OnEffectRemoved(AppliedEffect effect, EffectHandler affectedObject)
            {
                // Passes the reciprocal of the factor used on add, so the default 2 becomes 0.5.
                // The factor must be nonzero.
                affectedObject.Creature.ApplyMovementFactor(1 / effectType.moveSpeedFactor);
            }

            public override void OnUpdateEffect(AppliedEffect effect, EffectHandler affectedObject)
            {
            }
        }

        public override void AppendStatsToString(StringBuilder sb)
        {
            // P1 prints the raw factor as a percentage, so the default 2.0 is shown as 200.0 %.
            sb.AppendFormat("Speeds player up by {0:P1}", moveSpeedFactor);
        }
    }
}
