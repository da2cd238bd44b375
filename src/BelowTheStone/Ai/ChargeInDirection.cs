/*
 * Behavior tree action for a charge attack. On start it fixes a direction from the creature's
 * position toward the current target and drives the mover at chargeSpeed along it, without
 * re-aiming. Each update checks, in order, the ways a charge can end: being stunned fails, and
 * reaching attack range of the target deals damage and succeeds. Coming within 0.31 units of a
 * creature or a wall stuns the charger for one second and fails, and covering maxChargeDistance
 * succeeds. Otherwise step sounds play every stepInterval while the task keeps running.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [TaskName("Charge In Direction")]
    [TaskCategory("Below The Stone")]
    public class ChargeInDirection : Action
    {
        public float maxChargeDistance = 10f;
        public float attackRange = 1;
        public float stepInterval = 0.05f;
        public float chargeSpeed = 10;

        private CharacterMover charMover;
        private AiTargeter targeter;
        private CreatureObject creature;
        private AudioSource audioSource;
        
        public ContactFilter2D creatureContactFilter;

        public ContactFilter2D wallContactFilter;
        
        public SoundEffectGroup hitSound;
        public SoundEffectGroup stepSound;
        
        private Vector3 chargeStartLocation;
        /// <summary>
        /// Set once per charge in GoStraight as a unit vector, so the requested velocity always has
        /// magnitude chargeSpeed.
        /// </summary>
        private Vector3 chargeDirection;
        /// <summary>
        /// Not reset in OnStart, so leftover time carries over from one charge into the next.
        /// </summary>
        private float stepTimer;

        private RaycastHit2D hit;

        public override void OnAwake()
        {
            charMover = gameObject.GetComponent<CharacterMover>();
            targeter = gameObject.GetComponent<AiTargeter>();
            creature = GetComponent<CreatureObject>();
            audioSource = GetComponent<AudioSource>();
        }

        public override void OnStart()
        {
            chargeStartLocation = this.transform.position;
            chargeDirection = Vector3.zero;
            creature.OnAware();
            GoStraight();
        }

        void GoStraight()
        { 
            // Requires targeter.CurrentTarget to be set when the task starts. The direction is
            // taken from the start location, so later target movement does not change it.
            chargeDirection = (targeter.CurrentTarget.transform.position - chargeStartLocation).normalized;
            charMover.Halt();
            charMover.SetTargetVelocity(chargeDirection*chargeSpeed);
        }

        public override TaskStatus OnUpdate()
        {
            if (creature.Stunned) return TaskStatus.Failure;
            charMover.SetTargetVelocity(chargeDirection*chargeSpeed);
            
            if (targeter.CurrentTarget != null && targeter.DistanceToTarget < attackRange)
            {
                DamageReciever recv = targeter.CurrentTarget.GetComponent<DamageReciever>();
                if (recv && creature)
                {
                    // Damage and knockback come from the creature's EntityType, and the creature's
                    // position is passed along with them.
                    recv.DealDamage(creature.EntityType.BaseDamage, creature.transform.position, false, creature.EntityType.BaseKnockback);
                    creature.OnAttack();
                    if (hitSound)
                    {
                        if(audioSource) SoundPlayer.PlaySound(hitSound, audioSource);
                        else SoundPlayer.PlaySoundEffectAtPoint(hitSound, transform.position);
                    }
                }
                
                charMover.Halt();
                return TaskStatus.Success;
            }

            hit = PhysUtil.RaycastIgnoreSelf(transform.position, chargeDirection, this.gameObject, creatureContactFilter);
            // A hit on the creature filter counts only within 0.31 units; a hit further ahead is
            // ignored this frame.
            if (hit.collider && hit.distance <= 0.31f)
            {
                // The receiver is looked up through the hit collider's parents, so a collider on a
                // child object still reaches its owner.
                DamageReciever recv = hit.collider.GetComponentInParent<DamageReciever>();
                if (recv && creature)
                {
                    recv.DealDamage(creature.EntityType.BaseDamage, creature.transform.position, false, creature.EntityType.BaseKnockback);
                    creature.OnAttack();
                    if (hitSound)
                    {
                        if(audioSource) SoundPlayer.PlaySound(hitSound, audioSource);
                        else SoundPlayer.PlaySoundEffectAtPoint(hitSound, transform.position);
                    }
                }
                
                // The charger is stunned after any creature collision, whether or not damage was
                // dealt, and the mover is not halted here.
                creature.Stun(1f);

                return TaskStatus.Failure;
            }
            
            hit = PhysUtil.RaycastIgnoreSelf(transform.position, chargeDirection, this.gameObject, wallContactFilter);
            if (hit.collider && hit.distance <= 0.31f)
            {
                creature.Stun(1f);
                return TaskStatus.Failure;
            }
        
            // Measured in a straight line from the start location, so with maxChargeDistance of 10
            // the charge ends once the creature is 10 units from where it began.
            if ((chargeStartLocation - transform.position).magnitude >= maxChargeDistance)
            {
                charMover.Halt();
                return TaskStatus.Success;
            }
            
            stepTimer += Time.deltaTime;
            if (stepTimer >= stepInterval)
            {
                // Reset to zero rather than reduced, so any time past the interval in that frame
                // is dropped.
                stepTimer = 0;
                if(stepSound!=null) SoundPlayer.PlaySound(stepSound, audioSource);
            }

            return TaskStatus.Running;
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();
        }

    }
}
