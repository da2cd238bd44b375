/*
 * Shared variable that holds a ParticleSystem, with an implicit conversion from ParticleSystem.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [System.Serializable]
    public class SharedParticleSystem : SharedVariable<ParticleSystem>
    {
        public static implicit operator SharedParticleSystem(ParticleSystem value) { return new SharedParticleSystem { mValue = value }; }
    }
}
