// Stand-in host side of Unity's IMGUI input: what the host clicks, types and toggles in the current frame's OnGUI pass.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class HostGUI
    {
        static readonly HashSet<string> clicks = new HashSet<string>();
        static readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        static readonly Dictionary<string, bool> toggles = new Dictionary<string, bool>();

        /// <summary>Host: GUI.Button and GUILayout.Button with this label return true in this frame's OnGUI pass.</summary>
        public static void Click(string label) => clicks.Add(label);

        /// <summary>Host: GUILayout.TextField showing currentText returns newText in this frame's OnGUI pass.</summary>
        public static void Type(string currentText, string newText) => texts[currentText ?? ""] = newText;

        /// <summary>Host: GUILayout.Toggle with this label returns value in this frame's OnGUI pass.</summary>
        public static void Toggle(string label, bool value) => toggles[label] = value;

        internal static bool Clicked(string label) => clicks.Contains(label);

        internal static string Typed(string text) => texts.TryGetValue(text ?? "", out string typed) ? typed : text;

        internal static bool Toggled(string label, bool value) => toggles.TryGetValue(label, out bool set) ? set : value;

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineHooks.FrameEnd += Clear;
            EngineHooks.Reset += Clear;
        }

        static void Clear()
        {
            clicks.Clear();
            texts.Clear();
            toggles.Clear();
        }
    }
}
