// Stand-in for the Post Processing package's UnityEngine.Rendering.PostProcessing.DepthOfField (only named as a field type).
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class DepthOfField : ScriptableObject
    {
    }
}
