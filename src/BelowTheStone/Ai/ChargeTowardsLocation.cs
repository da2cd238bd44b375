/*
 * Drives a behavior-tree action that charges the creature in a straight line at a stored target
 * point and overshoots it, dealing one melee hit on the way and playing footstep sounds. OnAwake
 * caches the mover, targeter, creature and audio source from the same object. OnStart resets the
 * per-charge hit flag and sets the mover's destination and speed once. OnUpdate then polls each
 * frame for walls, the hit and arrival. The task only ever reports Running or Failure, so it ends
 * in Failure whether it stops at a wall or at its destination.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System;
using BelowTheStone.Animation;
using BelowTheStone.LevelSystem;
namespace BelowTheStone.Ai
{
    [TaskCategory("Below The Stone")]
    [TaskName("Charget Towards Location")]
    public class ChargeTowardsLocation : BehaviorDesigner.Runtime.Tasks.Action
    {
        private CharacterMover charMover;
        [SerializeField]
        private float attackRange = 1f;
        public float stepInterval=0.05f;
        public LayerMask layerMaskWall;
        Vector2 lastTargetDirection = Vector2.zero;
        public float chargeSpeed = 10f;
        public SharedVector3 targetLocation;
        public SoundEffectGroup hitSound;
        public SoundEffectGroup stepSound;
        AiTargeter targeter;
        /// <summary>
        /// Limits each charge to one damage attempt; OnStart clears it.
        /// </summary>
        bool attacked = false;
        private CreatureObject creature;
        private AudioSource audioSource;
        /// <summary>
        /// Accumulates seconds between step sounds; OnStart does not reset it, so it carries over
        /// from one charge to the next.
        /// </summary>
        private float stepTimer = 0;

        public override void OnAwake()
        {
            if (charMover == null)
            {
                charMover = gameObject.GetComponent<CharacterMover>();
            }
            if (targeter == null)
            {
                targeter = gameObject.GetComponent<AiTargeter>();
            }
            if (creature == null)
            {
                creature = GetComponent<CreatureObject>();
            }
            audioSource = GetComponent<AudioSource>();
        }

        public override void OnStart()
        {
            attacked = false;
            creature.OnAware();
            GoStraight();
        }

        private void GoStraight()
        {
            Vector3 dir = (targetLocation.Value - transform.position).normalized;
            LayerMask levelLayer = LayerMask.NameToLayer("Level");
            // The ray covers the target plus the 2-unit overshoot, e.g. a target 5 units away
            // gives a 7-unit ray.
            float distance = (targetLocation.Value - transform.position).magnitude + 2f;
            Vector3 moveToLocation = targetLocation.Value + dir * 2f;
            RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, distance, layerMaskWall);

            if (hit.collider)
            {
                // A wall in the way shortens the charge so it stops 1 unit before the hit point.
                moveToLocation = hit.point - (Vector2)dir * 1f;
            }

            charMover.MoveToLocation(moveToLocation, false, true);
            charMover.MoveSpeed = chargeSpeed;
        }


        public override TaskStatus OnUpdate()
        {
            
            // Probes 0.5 units toward the mover's current destination, so the charge ends just
            // before it runs into a wall.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, charMover.GetVectorDistanceToTarget().normalized, 0.5f, layerMaskWall);
            
            if (hit.collider)
            {
                charMover.Halt();
                return TaskStatus.Failure;
            }

            if (targeter.CurrentTarget !=null && !attacked)
            {
                
                if (targeter.DistanceToTarget < attackRange)
                {
                    DamageReciever dRec = targeter.CurrentTarget.GetComponent<DamageReciever>();
                    if (dRec && creature)
                    {
                        dRec.DealDamage(creature.EntityType.BaseDamage, transform.position,false, creature.EntityType.BaseKnockback);
                        creature.OnAttack();
                        if(hitSound)
                        {
                            if(audioSource)
                            {
                                SoundPlayer.PlaySound(hitSound, audioSource);
                            } else
                            {
                                SoundPlayer.PlaySoundEffectAtPoint(hitSound, transform.position);
                            }
                            
                        }
                    }
                    // Set even when the target has no damage receiver, so no second attempt is
                    // made during this charge.
                    attacked = true;
                }
            }


            stepTimer += Time.deltaTime;

            if (stepTimer >= stepInterval)
            {
                // Resetting to zero rather than subtracting the interval drops any time beyond
                // stepInterval.
                stepTimer =0;
                if (stepSound != null)
                {
                    SoundPlayer.PlaySound(stepSound, audioSource);
                }
            }

            if (charMover.ReachedTarget)
            {
                charMover.Halt();
                return TaskStatus.Failure;
            }

            return TaskStatus.Running;
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();
        }
    }

}
