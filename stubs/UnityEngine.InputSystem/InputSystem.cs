// Stand-in for the Input System's InputSystem class and InputActionChange (only the action-change notification).
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionChange
    {
        BoundControlsChanged,
    }

    public static class InputSystem
    {
        public static event Action<object, InputActionChange> onActionChange;

        internal static void Raise(object target, InputActionChange change) => onActionChange?.Invoke(target, change);
    }
}
