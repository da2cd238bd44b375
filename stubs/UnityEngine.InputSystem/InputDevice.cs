// Stand-in for the Input System's InputControl, InputDevice, Keyboard, Mouse and Gamepad (their state lives in InputRuntime).
using System;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        readonly string m_Layout;

        internal InputControl(string layout, string name)
        {
            m_Layout = layout;
            this.name = name;
        }

        public string name { get; }
        public string path => "/" + name;
        public InputDevice device => this as InputDevice;

        public override string ToString() => m_Layout + ":" + path;
    }

    public class InputDevice : InputControl
    {
        internal InputDevice(string layout, string name) : base(layout, name)
        {
        }
    }

    public class Keyboard : InputDevice
    {
        Keyboard() : base("Keyboard", "Keyboard")
        {
        }

        public static Keyboard current { get; } = new Keyboard();

        /// <summary>
        /// Nothing in this stub raises onTextInput; the Input System raises it for each character
        /// typed.
        /// </summary>
        public event Action<char> onTextInput;
    }

    public class Mouse : InputDevice
    {
        Mouse() : base("Mouse", "Mouse")
        {
        }

        public static Mouse current { get; } = new Mouse();

        public void WarpCursorPosition(Vector2 position) => InputRuntime.Set("<Mouse>/position", position);
    }

    public class Gamepad : InputDevice
    {
        internal Gamepad(string name) : base("Gamepad", name)
        {
        }

        public static Gamepad current { get; internal set; }
    }
}
