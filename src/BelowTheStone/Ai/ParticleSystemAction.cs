/*
 * Behavior Designer action that plays or stops a shared particle system, depending on play, and
 * returns Success on the same tick either way.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Particle System Action")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class ParticleSystemAction : Action
    {
        public SharedParticleSystem particleSystem;
        public bool play;

        public override TaskStatus OnUpdate()
        {
            if (play)
            {
                particleSystem.Value.Play();
            }
            else
            {
                particleSystem.Value.Stop();
            }
            return TaskStatus.Success;
        }
    }
}
