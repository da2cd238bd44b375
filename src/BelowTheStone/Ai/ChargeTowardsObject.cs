/*
 * Behavior-tree action that first follows a target object, then commits to a straight charge in
 * the last direction seen toward it, dealing at most one melee hit. OnStart hands the target
 * transform to the mover. OnUpdate tracks the direction to the targeter's current target until the
 * creature is close enough or loses sight of it, and then GoStraight replaces the follow with a
 * fixed destination. A wall ahead or arrival halts the mover and ends the task with Failure;
 * otherwise it keeps Running.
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
    [TaskName("Charge Towards GameObject")]
    public class ChargeTowardsObject : BehaviorDesigner.Runtime.Tasks.Action
    {
        [SerializeField]
        private CharacterMover charMover;
        [SerializeField]
        private float maxFollowDistance = 4f;
        [SerializeField]
        private float attackRange = 1f;
        public LayerMask layerMaskWall;
        Vector2 lastTargetDirection = Vector2.zero;
        public SharedGameObject targetObject;
        AiTargeter targeter;
        /// <summary>
        /// Once true, the follow phase is over and the direction stops updating until the next
        /// OnStart.
        /// </summary>
        bool goingStraight = false;
        bool attacked = false;
        private CreatureObject creature;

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
        }

        public override void OnStart()
        {
            charMover.FollowTarget(targetObject.Value.transform, false);
            goingStraight = false;
            attacked = false;
            creature.OnAware();
        }

        private void GoStraight()
        {
            LayerMask levelLayer = LayerMask.NameToLayer("Level");
            // Aims 10 units along the remembered direction. That direction is not cleared in
            // OnStart, so if it is still zero because no target has been seen, the destination is
            // the creature's own position.
            Vector2 moveToLocation = (Vector2)transform.position + lastTargetDirection * 10;
            RaycastHit2D hit = Physics2D.Raycast(transform.position, lastTargetDirection, 10f, layerMaskWall);

            if (hit.collider)
            {
                // Stops 1 unit short of any wall within those 10 units.
                moveToLocation = hit.point - (lastTargetDirection * 1f);
            }

            charMover.MoveToLocation(moveToLocation, false, true);
            goingStraight = true;
        }

        public override TaskStatus OnUpdate()
        {
            
            RaycastHit2D hit = Physics2D.Raycast(transform.position, charMover.GetVectorDistanceToTarget().normalized, 0.5f, layerMaskWall);
            if (hit.collider)
            {
                charMover.Halt();
                return TaskStatus.Failure;
            }



            if (!goingStraight)
            {
                if (targeter.CurrentTarget)
                {
                    lastTargetDirection = (targeter.CurrentTarget.transform.position - transform.position).normalized;
                    
                }
                // Either coming within maxFollowDistance of the followed target or losing line of
                // sight triggers the straight charge.
                if (charMover.DistanceToTarget < maxFollowDistance)
                {
                    GoStraight();
                }
                if (targeter.ViewOfTargetBlocked)
                {
                    GoStraight();
                }
            }

            if (targeter.CurrentTarget != null && !attacked)
            {
                if (targeter.DistanceToTarget < attackRange)
                {
                    DamageReciever dRec = targeter.CurrentTarget.GetComponent<DamageReciever>();
                    if (dRec && creature)
                    {
                        dRec.DealDamage(creature.EntityType.BaseDamage, transform.position, false, creature.EntityType.BaseKnockback);
                        creature.OnAttack();
                    }
                    // Set even when no receiver is found, so the hit is tried only once per run.
                    attacked = true;
                }
            }
            if (charMover.ReachedTarget)
            {
                charMover.Halt();
                return TaskStatus.Failure;
            }
            else
            {
                return TaskStatus.Running;
            }
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();
        }
    }

}
