// Stand-in for Unity's IMGUI styles (GUIStyle, GUIStyleState, GUISkin, TextAnchor): stored values.
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        static GUIStyle empty;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            fontSize = other.fontSize;
            alignment = other.alignment;
        }

        public static GUIStyle none => empty ??= new GUIStyle();

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle toggle { get; set; } = new GUIStyle();
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}
