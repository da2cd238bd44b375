/*
 * Behavior-tree action that lowers a shared float by the frame's elapsed seconds each tick,
 * without clamping at zero, and always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [TaskCategory("Below The Stone")]
    [TaskName("Countdown")]
    public class Countdown : Action
    {
        public SharedFloat countdownValue;

        public override TaskStatus OnUpdate()
        {
            countdownValue.Value -= Time.deltaTime;

            return TaskStatus.Success;
        }
    }

}
