/*
 * Behavior-tree action that moves the creature along a scripted arc to a point just past a target
 * object, hitting the target once if it comes within reach. OnStart fixes the start and end
 * points, picks the animation and checks for walls. OnUpdate advances a progress value from 0 to
 * 1, sets the height from leapCurve and places the creature by straight-line interpolation. The
 * top-down constraint's HoldPosition is on during the leap and is switched off on success, on
 * failure and on conditional abort.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System;
using UnityEngine;
using BelowTheStone.Animation;
using BelowTheStone.LevelSystem;
namespace BelowTheStone.Ai
{
    [TaskCategory("Below The Stone")]
    [TaskName("Leap to Target")]
    public class LeapToTarget : BehaviorDesigner.Runtime.Tasks.Action
    {
        [SerializeField]
        private CharacterMover charMover;

        [SerializeField]
        private TopDownConstraint topDownConstraint;
        private CharacterSpriteAnimator animator;
        public LayerMask layerMaskWall;
        public LayerMask layerMaskTarget;
        public AnimationCurve leapCurve;
        public SharedFloat leapSpeed=2;
        public string leapAnimation="";
        public string leapAnimationAway="";
        public SoundEffectGroup soundLeap;
        public SharedGameObject targetObject;
        bool attacked = false;
        private CreatureObject creature;
        private bool targetInRange = true;
        private Vector3 leapLocation;
        private Vector3 startLocation;
        private Vector3 leapDirection;
        private float leapPath=0;
        private bool attackMade = false;

        public override void OnAwake()
        {
            if (charMover == null)
            {
                charMover = gameObject.GetComponent<CharacterMover>();
            }
            if (topDownConstraint == null)
            {
                topDownConstraint = gameObject.GetComponent<TopDownConstraint>();
            }
           
            if (creature == null)
            {
                creature = GetComponent<CreatureObject>();
            }
            if(animator==null)
            {
                animator = transform.GetComponentInChildren<CharacterSpriteAnimator>();
            }
        }

        public override void OnStart()
        {
            attacked = false;
            creature.OnAware();
            charMover.Halt();
            leapLocation = targetObject.Value.transform.position;
            startLocation = transform.position;
            
            leapDirection = leapLocation - startLocation;
            // The end point lies 0.4 units beyond the target along the leap, e.g. a target 3 units
            // away gives a 3.4-unit leap.
            leapLocation = leapLocation + (leapDirection.normalized * 0.4f);
            float distance = (leapLocation - startLocation).magnitude ;
            leapDirection.Normalize();
            if (leapDirection.y > 0)
            {
                animator.PlayCustomAnimation(leapAnimationAway,false);
            }
            else if(leapDirection.y < 0)
            {
                animator.PlayCustomAnimation(leapAnimation, false);
            }
            animator.transform.localRotation = Quaternion.Euler(0, leapDirection.x < 0 ? -180 : 0, 0);
            leapPath = 0;
            targetInRange = true;
            RaycastHit2D hit = Physics2D.Raycast(transform.position, leapDirection, distance, layerMaskWall);
            if (hit.collider)
            {
                // A wall in the way cancels the leap, and OnUpdate returns Failure on its first
                // tick. The leap sound plays only when the path is clear.
                targetInRange = false;
                leapLocation = hit.point - (Vector2)leapDirection * 0.25f;
            }
            else
            {
                creature.PlaySound(soundLeap);
            }
            attackMade = false;
            // Held while the position is set directly each frame in OnUpdate.
            topDownConstraint.HoldPosition = true;
            Debug.DrawLine(startLocation, leapLocation, Color.cyan, 5f);
        }


        public override TaskStatus OnUpdate()
        {
            if(!targetInRange)
            {
                topDownConstraint.HoldPosition = false;
                return TaskStatus.Failure;
            }
            // Progress grows by leapSpeed per second, so the leap lasts 1 / leapSpeed seconds,
            // e.g. 0.5 s at the default of 2.
            leapPath += Time.deltaTime * leapSpeed.Value;
            if (leapPath >= 1)
            {
                leapPath = 1;
            }

            topDownConstraint.topDownHeight = leapCurve.Evaluate(leapPath);
            // Setting the transform directly keeps the creature on the straight line from start to
            // end, whatever physics would do.
            transform.position = startLocation + (leapLocation - startLocation) * leapPath;
            if (!attackMade)
            {
                RaycastHit2D hit = Physics2D.Raycast(transform.position, leapDirection, 0.7f, layerMaskTarget);
                // The hit is decided by the 0.7-unit distance to the target's current position.
                if (Vector2.Distance(transform.position, targetObject.Value.transform.position) <= 0.7f)
                {
                    DamageReciever dRec = targetObject.Value.GetComponent<DamageReciever>();
                    if (dRec==null)
                    {
                        // Falls back to the damage receiver referenced by a Hitbox on the target.
                        Hitbox hb = targetObject.Value.GetComponent<Hitbox>();
                        if (hb)
                        {
                            dRec = hb.damageReceiver;
                        }

                    }
                    if (dRec)
                    {
                        dRec.DealDamage(creature.EntityType.BaseDamage,transform.position,false, creature.EntityType.BaseKnockback);
                    }
                    // After the hit, the remaining frames interpolate from the start toward the
                    // point where the hit landed, so the leap ends there. For example, a hit at
                    // progress 0.6 followed by a frame at 0.7 places the creature at 0.42 of the
                    // original span, and it rises to 0.6 by the end.
                    leapLocation = transform.position;
                    attackMade = true;
                }
            }

            if (leapPath < 1)
            {
                return TaskStatus.Running;
            }
            else
            {
                topDownConstraint.HoldPosition = false;
                return TaskStatus.Success;
            }
        }

        public override void OnConditionalAbort()
        {
            topDownConstraint.HoldPosition = false;
            base.OnConditionalAbort();
        }
    }

}
