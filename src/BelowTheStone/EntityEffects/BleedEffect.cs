/*
 * Defines the bleeding effect type, with configurable damage per hit and hits per second. Its
 * logic deals that damage to the affected creature on a repeating timer while the effect is
 * active, starting the timer when the effect is added and stopping it when the effect is removed.
 */
using System.Text;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    public class BleedEffect : EffectType
    {
        [SerializeField] private float bleedDamage = 8;
        [SerializeField] private float damageRate = 1;

        public float BleedDamage => bleedDamage;

        public float DamageRate => damageRate;

        public override EffectType.Logic CreateEffectLogic()
        {
            return new BleedLogic(this);
        }

        public override void AppendStatsToString(StringBuilder sb)
        {
            sb.AppendFormat("Deals [{0}] bleeding damage every [1] second.", bleedDamage);
        }

        public class BleedLogic : EffectType.Logic<BleedEffect>
        {
            InlineTimer damageTimer;
            public BleedLogic(BleedEffect bleed) : base(bleed)
            {
                // The interval is 1 / DamageRate seconds, so a rate of 2 hits every 0.5 s, and a
                // rate of 0 gives an infinite interval.
                damageTimer = new InlineTimer(1.0f / bleed.DamageRate, true);
            }

            public override void OnEffectAdded(AppliedEffect effect, EffectHandler affectedObject)
            {
                damageTimer.Start();
            }

            public override void OnEffectRemoved(AppliedEffect effect, EffectHandler affectedObject)
            {
                damageTimer.Stop();
            }

            public override void OnUpdateEffect(AppliedEffect effect, EffectHandler affectedObject)
            {
                if (damageTimer.Update())
                {
                    // Damage is applied whenever damageTimer.Update() returns true; the float
                    // damage is truncated to an int, so 8.9 deals 8.
                    affectedObject.Creature.DamageReciever.DealDamage((int)effectType.BleedDamage);
                }
            }
        }
    }
}
