// Stand-in for Unity's IMGUI Event: the one OnGUI pass per frame is a layout pass.
namespace UnityEngine
{
    public sealed class Event
    {
        public static Event current { get; } = new Event();

        public EventType type => EventType.Layout;
    }

    public enum EventType
    {
        Repaint = 7,
        Layout = 8
    }
}
