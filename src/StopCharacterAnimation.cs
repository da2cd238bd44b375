/*
 * Turns off the running state of the character sprite animator found in the agent's children, and
 * reports Success in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class StopCharacterAnimation : Action
{
    private BelowTheStone.Animation.CharacterSpriteAnimator animator;

    public override void OnAwake()
    {
        animator = transform.GetComponentInChildren<BelowTheStone.Animation.CharacterSpriteAnimator>();
    }

    public override TaskStatus OnUpdate()
    {
        animator.SetRunning(false);
        return TaskStatus.Success;
    }
}
