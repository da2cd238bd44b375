/*
 * Behavior Designer action that passes attackIndex and attacking to the creature's
 * CreatureObject.SetAttacking, then returns Success. The CreatureObject is looked up once in
 * OnAwake on the same object.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Set Attack Index")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class SetAttackIndex : Action
    {
        public SharedInt attackIndex = 0;
        public SharedBool attacking = false;

        private CreatureObject creatureObject;

        // Awake is called when the script instance is being loaded.
        public override void OnAwake()
        {
            creatureObject = GetComponent<CreatureObject>();
        }

        public override TaskStatus OnUpdate()
        {
            creatureObject.SetAttacking(attackIndex.Value, attacking.Value);
            return TaskStatus.Success;
        }
    }
}
