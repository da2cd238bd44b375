/*
 * Shows a chosen frame of a named clip on the character sprite animator in the agent's children,
 * and succeeds in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone.Animation;

public class SetCharacterAnimationFrame : Action
{
    private BelowTheStone.Animation.CharacterSpriteAnimator animator;
    private BelowTheStone.Animation.SpriteAnimationController animationController;

    public string animationName;
    public int frameIndex;

    public override void OnAwake()
    {
        animator = transform.GetComponentInChildren<BelowTheStone.Animation.CharacterSpriteAnimator>();
        animationController = transform.GetComponentInChildren<BelowTheStone.Animation.SpriteAnimationController>();
    }

    public override TaskStatus OnUpdate()
    {
        animator.PlayCustomAnimation(animationName, false);
        // The frame is set after the non-looping clip is started, so the index applies to the clip
        // just chosen.
        animator.SetCurrentFrame(frameIndex);
        return TaskStatus.Success;
    }
}
