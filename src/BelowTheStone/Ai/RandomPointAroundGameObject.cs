/*
 * Behavior Designer action that stores in resultingValue the creature's position plus
 * Rand.PointIn2DRange called with -randomSize and randomSize for both axes, then returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Random Point Around Object")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class RandomPointAroundGameObject : Action
    {
        public float randomSize;

        public SharedVector2 resultingValue;

        public override TaskStatus OnUpdate()
        {
            resultingValue.Value = (Vector2)gameObject.transform.position + Rand.PointIn2DRange(-randomSize, randomSize, -randomSize, randomSize);
            return TaskStatus.Success;
        }
    }
}
