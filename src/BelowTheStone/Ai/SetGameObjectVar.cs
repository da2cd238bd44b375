/*
 * Behavior Designer action that writes the inspector-assigned input object into a shared
 * GameObject variable and returns Success, so later tasks can read it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Set GameObject Variable")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class SetGameObjectVar : Action
    {
        public GameObject input;
        public SharedGameObject storedValue;

        public override TaskStatus OnUpdate()
        {
            storedValue.Value = input;
            return TaskStatus.Success;
        }
    }
}
