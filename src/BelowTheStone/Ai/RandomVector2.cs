/*
 * Behavior Designer action that copies targetPoint into the CharacterMover's TargetPosition and
 * returns Success at once.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Random Vector2")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class RandomVector2 : Action
    {
        /// <summary>
        /// There is no lookup in OnAwake, so this must be assigned in the inspector.
        /// </summary>
        [SerializeField]
        private CharacterMover characterController;

        public SharedVector2 targetPoint;

       public override TaskStatus OnUpdate()
        {
            characterController.TargetPosition = targetPoint.Value;

            return TaskStatus.Success;
        }
    }
}
