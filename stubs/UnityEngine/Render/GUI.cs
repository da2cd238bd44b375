// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutOption): nothing is drawn; buttons, text fields and toggles answer what the host set in HostGUI.
namespace UnityEngine
{
    public static class GUI
    {
        static GUISkin current;

        public static Color contentColor { get; set; } = Color.white;

        public static GUISkin skin
        {
            get
            {
                if (current == null)
                {
                    current = ScriptableObject.CreateInstance<GUISkin>();
                }
                return current;
            }
            set => current = value;
        }

        public static bool Button(Rect position, string text) => HostGUI.Clicked(text);

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => HostGUI.Clicked(text);

        public static string TextField(string text, params GUILayoutOption[] options) => HostGUI.Typed(text);

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => HostGUI.Toggled(text, value);

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        /// <summary>
        /// Width and Height return an option that keeps no size, unlike Unity, whose option carries
        /// the value for layout.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}
