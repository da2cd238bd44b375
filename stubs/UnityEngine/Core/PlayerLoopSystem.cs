// Stand-in for Unity's UnityEngine.LowLevel.PlayerLoopSystem: one phase or subsystem of the frame, with its callback.
using System;

namespace UnityEngine.LowLevel
{
    public struct PlayerLoopSystem
    {
        public Type type;
        public PlayerLoopSystem[] subSystemList;
        public UpdateFunction updateDelegate;

        public delegate void UpdateFunction();
    }
}
