/*
 * Behavior Designer action that sends the creature to a shared point and succeeds when the
 * CharacterMover reports arrival.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Move To Point")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class MoveToPoint : Action
    {
        [SerializeField]
        private CharacterMover characterController;

        public SharedVector2 targetPoint;

        public override void OnAwake()
        {
            if (characterController == null)
            {
                characterController = gameObject.GetComponent<CharacterMover>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            // The point is written on every tick, so changes to targetPoint while the task runs
            // redirect the mover.
            characterController.TargetPosition = targetPoint.Value;

            if (characterController.ReachedTarget)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }
    }
}
