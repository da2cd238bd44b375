/*
 * Behavior Designer action that halts the creature's CharacterMover each time the task starts. It
 * looks the mover up once in OnAwake and adds no update logic of its own.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Stop Moving")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class StopMoving : Action
    {
        private CharacterMover charMover;

        public override void OnAwake()
        {
            if (charMover == null)
            {
                charMover = gameObject.GetComponent<CharacterMover>();
            }
        }

        public override void OnStart()
        {
            charMover.Halt();
        }
    }
}
