// Stand-in for Unity's 2D physics enums (ForceMode2D, RigidbodyType2D, RigidbodyConstraints2D, SimulationMode2D).
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    /// <summary>
    /// Unlike Unity's enum, this one has no Update value (1).
    /// </summary>
    public enum SimulationMode2D
    {
        FixedUpdate = 0,
        Script = 2
    }
}
