/*
 * Behavior-tree action that launches the creature toward a target object with a vertical impulse
 * and a horizontal velocity, then waits until it lands. OnStart does the launch, the animation and
 * the jump sound once. OnUpdate returns Running while the creature is airborne and Success on the
 * first grounded frame, halting the mover and playing the landing sound. OnUpdate fails when the
 * shared target is empty.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using BelowTheStone.Animation;

using UnityEngine;
namespace BelowTheStone.Ai
{
    [TaskCategory("Below The Stone")]
    [TaskName("Jump Towards Target")]
    public class JumpTowardsTarget : Action
    {
        private CharacterMover charMover;
        private TopDownConstraint topDownConstraint;
        private CreatureObject creature;
        private CharacterSpriteAnimator animator;
        public SharedGameObject targetObject;
        public SharedFloat jumpVerticalForce;
        public SharedFloat jumpSpeed;

        public SharedSoundEffectGroup jumpSound;
        public SharedSoundEffectGroup landSound;

        public SharedString jumpAnimation="";
        public SharedString jumpAnimationAway="";
        private Vector3 startLocation;
        private Vector3 jumpDirection;

        public override void OnAwake()
        {
            charMover = gameObject.GetComponent<CharacterMover>();
            topDownConstraint = gameObject.GetComponent<TopDownConstraint>();
            creature = GetComponent<CreatureObject>();
            animator = transform.GetComponentInChildren<CharacterSpriteAnimator>();
        }

        public override void OnStart()
        {
            charMover.Halt();
            startLocation = transform.position;
            // The direction is fixed at launch, so the jump does not follow a target that moves
            // afterwards.
            jumpDirection = targetObject.Value.transform.position - startLocation;
            jumpDirection.Normalize();
            // Height comes from the vertical force on the top-down constraint while the mover
            // carries the horizontal velocity; Grounded later ends the task.
            topDownConstraint.ApplyForce(jumpVerticalForce.Value);
            charMover.SetTargetVelocity(jumpDirection *  jumpSpeed.Value);
            Debug.DrawLine(startLocation, jumpDirection * jumpSpeed.Value, Color.cyan, 5f);
            if (animator != null)
            {
                if (jumpAnimation != null && jumpAnimation.Value != null &&
                    jumpAnimationAway != null && jumpAnimationAway.Value != null)
                {
                    // The away animation plays for upward (positive y) jumps and the other for
                    // downward ones; a purely horizontal jump plays neither.
                    if (jumpDirection.y > 0)
                    {
                        animator.PlayCustomAnimation(jumpAnimationAway.Value, false);
                    }
                    else if (jumpDirection.y < 0)
                    {
                        animator.PlayCustomAnimation(jumpAnimation.Value, false);
                    }
                    // Rotating 180 degrees about the vertical axis mirrors the sprite for leftward
                    // jumps.
                    animator.transform.localRotation = Quaternion.Euler(0, jumpDirection.x < 0 ? -180 : 0, 0);
                }
            }
            if(jumpSound!=null&&jumpSound.Value!=null)
            {
                creature.PlaySound(jumpSound.Value);
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (targetObject == null || targetObject.Value == null)
            {
                return TaskStatus.Failure;
            }

            if (topDownConstraint.Grounded)
            {
                charMover.Halt();
                if (animator)
                {
                    animator.SetRunning(false);
                }
                if (landSound != null && landSound.Value != null)
                {
                    creature.PlaySound(landSound.Value);
                }
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }
    }
}
