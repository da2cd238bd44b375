/*
 * Behavior Designer action that caches the AiTargeter in OnAwake and does nothing else: OnStart is
 * empty and OnUpdate returns Success immediately.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BelowTheStone.Ai
{
    public class UpdatePassiveTarget : BehaviorDesigner.Runtime.Tasks.Action
    {
        private AiTargeter targeter;

        public override void OnAwake()
        {
            targeter = GetComponent<AiTargeter>();
        }

        public override void OnStart()
        {

        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
