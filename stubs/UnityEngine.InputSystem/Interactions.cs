// Stand-in for the Input System's IInputInteraction and the press and hold interactions named in bindings ("press", "hold").
namespace UnityEngine.InputSystem
{
    public interface IInputInteraction
    {
    }
}

namespace UnityEngine.InputSystem.Interactions
{
    public class PressInteraction : IInputInteraction
    {
        internal int behavior;
    }

    public class HoldInteraction : IInputInteraction
    {
        internal float duration;
    }
}
