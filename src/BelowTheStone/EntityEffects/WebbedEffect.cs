/*
 * While the effect is applied, slows the creature by a factor and deals 4 damage each time a timer
 * fires. Removal applies the reciprocal factor and stops the timer.
 */
using System.Text;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    public class WebbedEffect : EffectType
    {
        [SerializeField] float speedLossFactor = 0.5f;

        public override EffectType.Logic CreateEffectLogic()
        {
            return new WebbedLogic(this);
        }

        public class WebbedLogic : EffectType.Logic<WebbedEffect>
        {
            InlineTimer damageTimer = new InlineTimer(1f, true, false);

            public WebbedLogic(WebbedEffect webbed) : base(webbed)
            {
            }

            public override void OnEffectAdded(AppliedEffect effect, EffectHandler affectedObject)
            {
                affectedObject.Creature.ApplyMovementFactor(effectType.speedLossFactor);
                damageTimer.Start();
            }

            public override void OnEffectRemoved(AppliedEffect effect, EffectHandler affectedObject)
            {
                // Passes the reciprocal of the factor from OnEffectAdded, so the default 0.5
                // becomes 2. The factor must be nonzero.
                affectedObject.Creature.ApplyMovementFactor(1 / effectType.speedLossFactor);
                damageTimer.Stop();
            }

            public override void OnUpdateEffect(AppliedEffect effect, EffectHandler affectedObject)
            {
                if(damageTimer.Update()) {
                    // The damage amount is fixed at 4 here; it is not a serialized field like the
                    // slow factor.
                    affectedObject.Creature.DamageReciever.DealDamage(4);
                }
            }
        }

        public override void AppendStatsToString(StringBuilder sb)
        {
            sb.AppendFormat("Slows you down and hurts you a bit.");
        }
    }
}
