/*
 * Deals area damage to every damage receiver inside a trigger circle, either once or repeatedly.
 * The trigger enter and exit callbacks keep a list of receivers. Each receiver is resolved either
 * directly or through a Hitbox, and receivers with the owner team's own tag are skipped.
 * LateUpdate waits out the delay, then damages each listed receiver with distance falloff, an
 * optional push and an optional effect. Without repeat the component removes itself after its
 * first pass, so only receivers already inside at that moment are hit.
 */
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.EntityEffects;


namespace BelowTheStone
{
    public class AreaDamageDealer : MonoBehaviour
    {
        public CircleCollider2D colliderDetector;
        public enum Team { player, enemy, neutral}

        public Team team = Team.neutral;
        /// <summary>
        /// Maps the closeness factor (1 at the centre, 0 at the damage radius) to a damage
        /// multiplier; the default linear curve returns the factor unchanged.
        /// </summary>
        public AnimationCurve damageFalloff = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        public float damage = 50f;

        public float delayBeforeTrigger = 0f;
        public bool repeat = false;
        public float pushForce = 1f;

        public bool pickaxeDamage = false;
        [SerializeField] EffectType damageEffect;

        /// <summary>
        /// Receivers currently overlapping the trigger, with no duplicates; entries that are null
        /// or whose target is destroyed are pruned during the damage pass.
        /// </summary>
        List<DamageReciever> damageReceivers = new List<DamageReciever>();

        float timer;
        float intervalTimer;

        /// <summary>
        /// Falloff radius, kept separate from the collider radius until Setup sets both to the same
        /// value.
        /// </summary>
        float damageRadius = 5f;


        /// <summary>
        /// Keeps the collider radius and the falloff radius in step, so a receiver at the very edge
        /// of the trigger gets a factor near zero.
        /// </summary>
        public void Setup(float damageBase, float radius, float pushForce = 30f) {
            this.damage = damageBase;
            this.colliderDetector.radius = radius;
            this.pushForce = pushForce;
            this.damageRadius = radius;
            }

        void LateUpdate()
        {
            // The timer only grows while it is at or below the delay; with a delay of 0 the first
            // frame adds deltaTime and fires at once.
            if (timer <= delayBeforeTrigger) {
                timer += Time.deltaTime;
            }

            if (timer > delayBeforeTrigger) {

                for (int i = 0; i < damageReceivers.Count; i++)
                {
                    var receiver = damageReceivers[i];
                    if (receiver == null)
                    {
                        // Decrementing i after a removal keeps the loop from skipping the element
                        // that shifted into this slot.
                        damageReceivers.RemoveAt(i);
                        i--;
                        continue;
                    }

                    // Extra effects
                    if (damageEffect) {
                        // The effect is added to each listed receiver on every pass, before the
                        // cooldown and zero-damage checks.
                        receiver.CreatureObject.EffectHandler.AddEffect(damageEffect);
                    }

                    if (receiver.DamageCooldownActive || damage <= 0f)
                        continue;

                    var distance = (Vector2)(receiver.transform.position - transform.position);
                    var distanceMag = distance.magnitude;

                    // Example: damage 50, radius 5 and a receiver 2 away give a factor of 0.6; the
                    // linear curve returns 0.6, and the cast to int yields 30.
                    var damageFactor = 1f - distanceMag / damageRadius;
                    var clampedDamage = (int)(1f * damage * damageFalloff.Evaluate(damageFactor));
                    
                    if (pushForce <= 0f)
                        receiver.DealDamage(clampedDamage);
                    else
                        receiver.DealDamage(clampedDamage, transform.position, pickaxeDamage, pushForce);
                    
                    if (receiver.TargetDestroyed)
                    {
                        damageReceivers.RemoveAt(i);
                        i -= 1;
                    }
                }

                if (!repeat)
                {
                    // Destroy(this) removes only this component, leaving the GameObject and its
                    // collider in place.
                    Destroy(this);
                    return;
                }
                else {
                    // Resetting the timer makes the next pass wait delayBeforeTrigger again; with
                    // zero delay a repeating dealer fires every frame.
                    timer = 0f;
                }
            }
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            var receiver = collision.GetComponent<DamageReciever>();
            if (receiver == null)
            {
                var hitbox = collision.GetComponent<Hitbox>();
                if (hitbox) {
                    receiver = hitbox.damageReceiver;
                }
            }
            if (receiver == null)
                return;

            // A player-team dealer never lists Player-tagged receivers and an enemy-team dealer
            // never lists Enemy-tagged ones; a neutral dealer lists both.
            if (team == Team.player && receiver.tag == "Player")
                return;
            if (team == Team.enemy && receiver.tag == "Enemy")
                return;

            if (damageReceivers.Contains(receiver))
                return;

            damageReceivers.Add(receiver);

        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            var receiver = collision.GetComponent<DamageReciever>();
            if (receiver == null)
            {
                var hitbox = collision.GetComponent<Hitbox>();
                if (hitbox) {
                    receiver = hitbox.damageReceiver;
                }
            }
            if (receiver == null)
                return;


            // Uses the same resolution and team filter as entry, so a receiver that was never
            // listed is ignored; Remove does nothing when the receiver is absent.
            if (team == Team.player && receiver.tag == "Player")
                return;
            if (team == Team.enemy && receiver.tag == "Enemy")
                return;

            

            damageReceivers.Remove(receiver);
        }

    }
}
