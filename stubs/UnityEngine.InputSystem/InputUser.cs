// Stand-in for the Input System's InputUser and InputUserChange: the one local user and its control scheme changes.
using System;

namespace UnityEngine.InputSystem.Users
{
    public enum InputUserChange
    {
        DevicePaired,
        DeviceLost,
        ControlSchemeChanged,
    }

    public struct InputUser
    {
        public static event Action<InputUser, InputUserChange, InputDevice> onChange;

        public InputControlScheme? controlScheme => InputRuntime.scheme;

        internal static void Raise(InputUserChange change, InputDevice device) => onChange?.Invoke(default, change, device);
    }
}
