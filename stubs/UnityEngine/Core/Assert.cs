// Stand-in for Unity's UnityEngine.Assertions namespace (src only imports it; nothing in it is called).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
