// Stand-in for the Unity engine: the points where the frame loop (EngineHost) hands over to the
// other parts of the stand-in (2D physics, input). Parts subscribe in a [ModuleInitializer].
using System;

namespace UnityEngine
{
    internal static class EngineHooks
    {
        /// <summary>Raised after the FixedUpdate messages of each fixed step, with the step's length (physics step, trigger/collision messages).</summary>
        internal static event Action<float> AfterFixedUpdate;

        /// <summary>Raised at the start of each frame, before Update (input actions read the device state).</summary>
        internal static event Action FrameStart;

        /// <summary>Raised at the end of each frame, after LateUpdate and the deferred Destroy (input "this frame" flags clear).</summary>
        internal static event Action FrameEnd;

        /// <summary>Raised when the host resets the engine between runs (tests): parts drop their state.</summary>
        internal static event Action Reset;

        internal static void RaiseAfterFixedUpdate(float dt) => AfterFixedUpdate?.Invoke(dt);
        internal static void RaiseFrameStart() => FrameStart?.Invoke();
        internal static void RaiseFrameEnd() => FrameEnd?.Invoke();
        internal static void RaiseReset() => Reset?.Invoke();
    }
}
