// Stand-in for the Input System's device state and update loop: control values set by the host, evaluated into actions each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem
{
    internal static class InputRuntime
    {
        /// <summary>
        /// Fixed at 0.5, which is the Input System's default button press point; there it can be
        /// changed through InputSettings.
        /// </summary>
        internal const float PressPoint = 0.5f;
        internal static int frame;
        internal static InputControlScheme? scheme;
        internal static readonly List<InputActionMap> maps = new List<InputActionMap>();
        internal static readonly List<GameObject> pointerOver = new List<GameObject>();
        static readonly Dictionary<string, Vector2> pending = new Dictionary<string, Vector2>();
        static Dictionary<string, Vector2> current = new Dictionary<string, Vector2>();
        static Dictionary<string, Vector2> previous = new Dictionary<string, Vector2>();

        [ModuleInitializer]
        internal static void Init()
        {
            EngineHooks.FrameStart += FrameStart;
            EngineHooks.FrameEnd += FrameEnd;
            EngineHooks.Reset += Reset;
        }

        static void FrameStart()
        {
            current = new Dictionary<string, Vector2>(pending);
            pending.Remove("mouse/delta");
            pending.Remove("mouse/scroll");
            InputDevice used = null;
            foreach (string k in current.Keys.Union(previous.Keys))
            {
                InputDevice d = DeviceOf(k);
                if (d != null && Get(current, k) != Get(previous, k) && SchemeName(d) != scheme?.name)
                    used = d;
            }
            if (used != null)
                Use(used);
            maps.RemoveAll(m => m.asset == null);
            float now = Time.unscaledTime;
            foreach (InputActionMap m in maps.ToArray())
                foreach (InputAction a in m.actions)
                    if (a.enabled)
                        a.Update(now);
        }

        static void FrameEnd()
        {
            previous = new Dictionary<string, Vector2>(current);
            frame++;
        }

        static void Reset()
        {
            pending.Clear();
            current = new Dictionary<string, Vector2>();
            previous = new Dictionary<string, Vector2>();
            pointerOver.Clear();
            scheme = null;
            Gamepad.current = null;
            foreach (InputActionMap m in maps)
                foreach (InputAction a in m.actions)
                    a.ResetState();
            EventSystem.s_Systems.Clear();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        static Vector2 Get(Dictionary<string, Vector2> s, string k) => s.TryGetValue(k, out Vector2 v) ? v : Vector2.zero;

        static InputDevice DeviceOf(string path)
        {
            if (path.StartsWith("keyboard"))
                return Keyboard.current;
            if (path.StartsWith("mouse"))
                return Mouse.current;
            return path.StartsWith("gamepad") ? Gamepad.current : null;
        }

        static string SchemeName(InputDevice d) => d is Gamepad ? "Gamepad" : "Keyboard&Mouse";

        // Makes the device's kind the user's control scheme, telling InputUser.onChange listeners.
        internal static void Use(InputDevice device)
        {
            if (scheme?.name == SchemeName(device))
                return;
            scheme = new InputControlScheme(SchemeName(device));
            InputUser.Raise(InputUserChange.DevicePaired, device);
            InputUser.Raise(InputUserChange.ControlSchemeChanged, null);
        }

        internal static void BoundControlsChanged()
        {
            foreach (InputActionAsset a in maps.Select(m => m.asset).Distinct().ToArray())
                InputSystem.Raise(a, InputActionChange.BoundControlsChanged);
        }

        internal static void Set(string path, Vector2 value) => pending[Normalize(path)] = value;

        internal static void DropGamepadState()
        {
            foreach (string k in pending.Keys.Where(k => k.StartsWith("gamepad")).ToArray())
                pending.Remove(k);
        }

        // "<Keyboard>/leftShift" -> "keyboard/leftshift"; Pointer reads the mouse, gamepad layouts the gamepad.
        internal static string Normalize(string path)
        {
            string p = path.Trim().ToLowerInvariant().TrimStart('/');
            if (p.StartsWith("<"))
                p = p.Substring(1, p.IndexOf('>') - 1) + p.Substring(p.IndexOf('>') + 1);
            int slash = p.IndexOf('/');
            string layout = slash < 0 ? p : p.Substring(0, slash), rest = slash < 0 ? "" : p.Substring(slash);
            // "<Pointer>" paths read only the mouse here; in the Input System they match any
            // pointer device, including pens and touchscreens.
            if (layout == "pointer")
                layout = "mouse";
            else if (layout.Contains("gamepad") || layout.Contains("controller"))
                layout = "gamepad";
            return layout + rest;
        }

        internal static Vector2 Read(string path) => Read(current, path);

        internal static bool Down(string path) => Read(current, path).x >= PressPoint && Read(previous, path).x < PressPoint;

        static Vector2 Read(Dictionary<string, Vector2> s, string p)
        {
            if (DeviceOf(p) == null)
                return Vector2.zero;
            if (s.TryGetValue(p, out Vector2 v))
                return v;
            int last = p.LastIndexOf('/');
            if (last < 0)
                return Vector2.zero;
            string leaf = p.Substring(last + 1);
            if (last > p.IndexOf('/'))
            {
                Vector2 c = Read(s, p.Substring(0, last));
                switch (leaf)
                {
                    case "x": return new Vector2(c.x, 0f);
                    case "y": return new Vector2(c.y, 0f);
                    case "up": return new Vector2(Math.Max(0f, c.y), 0f);
                    case "down": return new Vector2(Math.Max(0f, -c.y), 0f);
                    case "left": return new Vector2(Math.Max(0f, -c.x), 0f);
                    case "right": return new Vector2(Math.Max(0f, c.x), 0f);
                }
                return Vector2.zero;
            }
            if (leaf == "shift" || leaf == "ctrl" || leaf == "alt")
                return new Vector2(Math.Max(Get(s, "keyboard/left" + leaf).x, Get(s, "keyboard/right" + leaf).x), 0f);
            if (leaf == "anykey")
                return new Vector2(s.Any(kv => kv.Key.StartsWith("keyboard/") && kv.Value.x >= PressPoint) ? 1f : 0f, 0f);
            string b = p + "/";
            return new Vector2(Get(s, b + "right").x - Get(s, b + "left").x, Get(s, b + "up").x - Get(s, b + "down").x);
        }

        // Splits "a(x=1,y=2),b" at the top-level commas.
        internal static IEnumerable<string> Split(string list)
        {
            if (string.IsNullOrEmpty(list))
                yield break;
            int depth = 0, start = 0;
            for (int i = 0; i <= list.Length; i++)
            {
                if (i == list.Length || (list[i] == ',' && depth == 0))
                {
                    string s = list.Substring(start, i - start).Trim();
                    if (s.Length > 0)
                        yield return s;
                    start = i + 1;
                }
                else if (list[i] == '(')
                    depth++;
                else if (list[i] == ')')
                    depth--;
            }
        }

        internal static string Name(string spec)
        {
            int open = spec.IndexOf('(');
            return (open < 0 ? spec : spec.Substring(0, open)).Trim().ToLowerInvariant();
        }

        internal static float Param(string spec, string key, float def)
        {
            int open = spec.IndexOf('(');
            if (open < 0)
                return def;
            foreach (string kv in spec.Substring(open + 1).TrimEnd(')').Split(','))
            {
                string[] p = kv.Split('=');
                if (p.Length == 2 && p[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    string v = p[1].Trim().ToLowerInvariant();
                    return v == "true" ? 1f : v == "false" ? 0f : float.Parse(v, CultureInfo.InvariantCulture);
                }
            }
            return def;
        }

        internal static Vector2 Process(Vector2 v, string processors)
        {
            // Processors other than these five, such as clamp, normalize, axisDeadzone and
            // stickDeadzone, leave the value unchanged here, while the Input System applies them.
            foreach (string p in Split(processors))
            {
                switch (Name(p))
                {
                    case "invert": v.x = -v.x; break;
                    case "scale": v.x *= Param(p, "factor", 1f); break;
                    case "normalizevector2": v = v.normalized; break;
                    case "invertvector2":
                        v = new Vector2(Param(p, "invertX", 1f) != 0f ? -v.x : v.x, Param(p, "invertY", 1f) != 0f ? -v.y : v.y);
                        break;
                    case "scalevector2": v = new Vector2(v.x * Param(p, "x", 1f), v.y * Param(p, "y", 1f)); break;
                }
            }
            return v;
        }

        internal static IInputInteraction[] Interactions(string list)
        {
            var result = new List<IInputInteraction>();
            // Only hold and press are built, reading just duration and behavior; tap, slowTap and
            // multiTap, which the Input System supports, are dropped, as are the pressPoint
            // parameters of hold and press.
            foreach (string s in Split(list))
            {
                if (Name(s) == "hold")
                {
                    float d = Param(s, "duration", 0f);
                    result.Add(new HoldInteraction { duration = d > 0f ? d : 0.4f });
                }
                else if (Name(s) == "press")
                    result.Add(new PressInteraction { behavior = (int)Param(s, "behavior", 0f) });
            }
            return result.ToArray();
        }
    }
}
