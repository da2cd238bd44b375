/*
 * Heals the affected creature at intervals while the effect is applied. The logic starts a timer
 * when the effect is added and stops it on removal. On each update it adds the configured amount
 * whenever the timer reports it has fired.
 */
using System.Text;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    public class HealthRegenEffect : EffectType
    {
        [SerializeField] float healAmount = 4f;
        public float HealAmount => healAmount;

        public override EffectType.Logic CreateEffectLogic()
        {
            return new RegenLogic(this);
        }

        public class RegenLogic : EffectType.Logic<HealthRegenEffect>
        {
            /// <summary>
            /// Each RegenLogic object owns its own timer.
            /// </summary>
            InlineTimer healTimer = new InlineTimer(0.5f, true, false);

            public RegenLogic(HealthRegenEffect bleed) : base(bleed)
            {
            }

            public override void OnEffectAdded(AppliedEffect effect, EffectHandler affectedObject)
            {
                healTimer.Start();
            }

            public override void OnEffectRemoved(AppliedEffect effect, EffectHandler affectedObject)
            {
                healTimer.Stop();
            }

            public override void OnUpdateEffect(AppliedEffect effect, EffectHandler affectedObject)
            {
                if(healTimer.Update()) {
                    // The cast truncates the float amount, so 4.7 heals 4.
                    affectedObject.Creature.Health.AddHealth((int)effectType.healAmount);
                }
            }
        }

        public override void AppendStatsToString(StringBuilder sb)
        {
            // The interval in this text is written out by hand. It has to be kept in step with the
            // 0.5 passed to healTimer.
            sb.AppendFormat("Heals [{0}]hp every [0.5] seconds.", healAmount);
        }
    }
}
