/*
 * Plays a named clip on the character sprite animator found in the agent's children and always
 * succeeds. With useLookAtPosition set, it also turns the creature toward a point.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone.Animation;

public class PlayCharacterAnimation : Action
{
    private BelowTheStone.Animation.CharacterSpriteAnimator animator;
    private BelowTheStone.Animation.SpriteAnimationController animationController;

    public SharedString animationName;

    public bool loopAnimation = false;
    public bool useLookAtPosition = false;
    public SharedVector3 lookAtPosition;

    public override void OnAwake()
    {
        animator = transform.GetComponentInChildren<BelowTheStone.Animation.CharacterSpriteAnimator>();
        animationController = transform.GetComponentInChildren<BelowTheStone.Animation.SpriteAnimationController>();
    }

    public override TaskStatus OnUpdate()
    {
        // A null or empty name counts as nothing to play, and the task still succeeds.
        if (animationName.Value == null || animationName.Value == "")
        {
            return TaskStatus.Success;
        }

        if (useLookAtPosition)
        {
            BelowTheStone.AiTargeter targeter = GetComponent<BelowTheStone.AiTargeter>();
            string awayAnimationName = animationName.Value + "_away";

            // The variant, such as "attack_away" for "attack", plays only when the look point is
            // higher than the agent and the animator has that clip. Otherwise the base name plays.
            if (lookAtPosition.Value.y > transform.position.y && animator.AnimationClipExists(awayAnimationName))
            {
                animator.PlayCustomAnimation(awayAnimationName, loopAnimation);
            }
            else
            {
                animator.PlayCustomAnimation(animationName.Value, loopAnimation);
            }

            BelowTheStone.CreatureObject creature = GetComponent<BelowTheStone.CreatureObject>();
            // The direction is normalized before it is stored as the facing, and the Vector2
            // conversion drops its Z component.
            Vector2 lookDir = (lookAtPosition.Value - transform.position).normalized;
            creature.FacingDirection = lookDir;
            return TaskStatus.Success;
        }
        else
        {
            animator.PlayCustomAnimation(animationName.Value, loopAnimation);
        }

        return TaskStatus.Success;
    }
}
