// Stand-in for Unity's UnityEngine.CanvasRenderer (a marker component on UI graphics).
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
    }
}
