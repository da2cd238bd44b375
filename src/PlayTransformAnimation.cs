/*
 * Starts one of several transform effects on the target transform, chosen by type and tuned by
 * speed and value. The task succeeds at once without waiting for the effect to finish.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;

public class PlayTransformAnimation : Action
{
    [SerializeField]
    private SharedTransform target;

    [SerializeField]
    private float speed = 2.0f;

    [SerializeField]
    private float value = 0.1f;

    [SerializeField]
    private TransformAnimator.AnimationType type;

    public override void OnAwake()
    {
    }

    public override TaskStatus OnUpdate()
    {
        // A type value without a case does nothing, and the task still succeeds.
        switch (type)
        {
            case TransformAnimator.AnimationType.blink:
                TransformAnimator.PlayBlinkAnimation(this.target.Value, speed, value);
                break;

            case TransformAnimator.AnimationType.negativeBlink:
                TransformAnimator.PlayNegativeBlinkAnimation(this.target.Value, speed, value);
                break;

            case TransformAnimator.AnimationType.scale:
                // Scale runs from the target's current X scale to that value plus value, for
                // example from 1.0 to 1.1 with the default 0.1.
                TransformAnimator.PlayScaleAnimation(
                    this.target.Value,
                    speed,
                    target.Value.transform.localScale.x,
                    target.Value.transform.localScale.x + value);
                break;

            case TransformAnimator.AnimationType.shake:
                TransformAnimator.PlayShakeAnimation(this.target.Value, speed, value);
                break;

            case TransformAnimator.AnimationType.rotate:
                // The start angle comes from the Z rotation of the target's transform.
                TransformAnimator.PlayRotateAnimation(this.target.Value, speed, target.Value.transform.localEulerAngles.z, value);
                break;
        }

        return TaskStatus.Success;
    }
}
