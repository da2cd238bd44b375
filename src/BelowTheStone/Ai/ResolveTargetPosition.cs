/*
 * Behavior Designer action that copies a target object's position into a shared Vector2. With no
 * target, the stored value stays as it was, and the result is Success either way.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class ResolveTargetPosition : BehaviorDesigner.Runtime.Tasks.Action
    {
        public SharedGameObject targetObject;
        public SharedVector2 storePosition;

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (targetObject.Value != null)
            {
                storePosition.Value = targetObject.Value.transform.position;
            }
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
    }
}
