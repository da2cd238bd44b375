// Stand-in for Unity's legacy UnityEngine.Input: keys, mouse and axes read from the same device state as the Input System.
using System;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition => InputRuntime.Read("mouse/position");
        public static Vector2 mouseScrollDelta => InputRuntime.Read("mouse/scroll");

        public static bool GetKey(KeyCode key) => InputRuntime.Read(PathOf(key)).x >= InputRuntime.PressPoint;
        public static bool GetKeyDown(KeyCode key) => InputRuntime.Down(PathOf(key));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        // Horizontal and Vertical from the arrow keys and WASD: -1, 0 or 1.
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
                return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
            if (axisName == "Vertical")
                return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

        // KeyCode.Alpha1 -> "keyboard/1", LeftShift -> "keyboard/leftshift", Return -> "keyboard/enter", Mouse0 -> "mouse/leftbutton".
        static string PathOf(KeyCode key)
        {
            if (key >= KeyCode.Mouse0)
                return key == KeyCode.Mouse0 ? "mouse/leftbutton" : key == KeyCode.Mouse1 ? "mouse/rightbutton" : "mouse/middlebutton";
            string name = key.ToString().ToLowerInvariant();
            if (name.StartsWith("alpha"))
                name = name.Substring(5);
            else if (key == KeyCode.Return)
                name = "enter";
            return "keyboard/" + name.Replace("control", "ctrl");
        }
    }
}
