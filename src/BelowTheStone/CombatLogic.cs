/*
 * Static melee helpers that damage a target through its DamageReciever and knock its Rigidbody2D
 * back. The direction overload does no range check and also accepts a Hitbox. The range overload
 * requires a receiver directly on a target within meleeRange. The directional one adds a 45 degree
 * angle test against the facing direction. Every hit passes a push of 1 to DealDamage, truncates
 * damage to int, and cuts the body's velocity to a quarter before the impulse.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class CombatLogic
    {

        public static void MeleeAttack(GameObject self, GameObject target,
            Vector2 direction,  float damage, bool pickaxe, float knockback = 4f)
        {

            var damageRec = target.GetComponent<DamageReciever>();
            if (damageRec == null) {
                var hitbox = target.GetComponent<Hitbox>();
                if (hitbox) {
                    damageRec = hitbox.damageReceiver;
                }
            }

            if (damageRec) {
                damageRec.DealDamage((int)damage, self.transform.position, pickaxe, 1f);
            }

            // Knockback here does not depend on finding a receiver; any non-static body is pushed.
            var body = target.GetComponent<Rigidbody2D>();
            if (body && body.bodyType != RigidbodyType2D.Static)
            {
                body.velocity *= 0.25f;
                body.AddForce(direction * knockback, ForceMode2D.Impulse);
            }

        }

        public static void MeleeAttack(GameObject self, GameObject target,
            float meleeRange, float damage, bool pickaxe, float knockback = 4f)
        {
            var damageRec = target.GetComponent<DamageReciever>();
            var distance = Vector2.Distance(self.transform.position, target.transform.position);
            if (damageRec && distance < meleeRange) {
                // The offset is not normalized, so the impulse grows with distance: targets 1.5
                // apart with knockback 4 get an impulse of 6.
                Vector2 direction = target.transform.position - self.transform.position;

                damageRec.DealDamage((int)damage, self.transform.position, pickaxe, 1f);

                var body = target.GetComponent<Rigidbody2D>();
                if (body) {
                    body.velocity *= 0.25f;
                    body.AddForce(direction * knockback, ForceMode2D.Impulse);
                }

            }
        }

        public static void TryDirectionalMeleeAttack(GameObject self, GameObject target,
            Vector2 direction, float meleeRange, float damage, bool pickaxe, float knockback = 4f)
        {
            var damageRec = target.GetComponent<DamageReciever>();
            var distance = Vector2.Distance(self.transform.position, target.transform.position);
            if (damageRec && distance < meleeRange) {
                Vector2 objDirDiff = target.transform.position - self.transform.position;
                // An angle under 45 degrees on either side gives a 90 degree cone in front of
                // direction.
                if (Vector2.Angle(direction, objDirDiff) < 45f) {

                    damageRec.DealDamage((int)damage, self.transform.position, pickaxe, 1f);

                    var body = target.GetComponent<Rigidbody2D>();
                    if (body) {
                        body.velocity *= 0.25f;
                        body.AddForce(objDirDiff * knockback, ForceMode2D.Impulse);
                    }
                }
            }
        }

        public static void ApplyEffect(GameObject target, BelowTheStone.EntityEffects.EffectType effect, float duration) {
            var effectHandler = target.GetComponent<BelowTheStone.EntityEffects.EffectHandler>();
            // Adds the effect for the given duration only when the target has an EffectHandler;
            // otherwise nothing happens.
            effectHandler?.AddEffect(effect, duration);
        }
        
    }

}
