/*
 * Behavior Designer action that shakes the camera once when it starts and succeeds on its first
 * update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Shake Screen")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class ShakeScreen : Action
    {
        [SerializeField]
        private bool scaleStrengthWithDistance = true;
        [SerializeField]
        private AnimationCurve distanceStrengthCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
        [SerializeField]
        private float strength = 1.0f;
        [SerializeField]
        private float frequency = 0.2f;

        [SerializeField]
        private float duration = 0.25f;

        public override void OnStart()
        {
            float finalStrength = strength;
            if (scaleStrengthWithDistance)
            {
                // The default curve runs from 1 at distance 0 to 0 at distance 1. A creature 0.5
                // units from the client player shakes at half strength, and one more than 1 unit
                // away not at all, because the curve clamps past its last key.
                float distanceFromPlayer = Vector2.Distance(PlayerObject.Client.ObjectPosition(), transform.position);
                finalStrength = strength * distanceStrengthCurve.Evaluate(distanceFromPlayer);
            }
            CameraShake.Shake(finalStrength, 50.0f, duration, CameraShake.ShakeInfo.Easing.easeOut);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
