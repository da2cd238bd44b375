// Stand-in for Unity's UnityEngine.UIElements namespace (src only imports it; nothing in it is called).
namespace UnityEngine.UIElements
{
    public class VisualElement
    {
    }
}
