// Stand-in for Unity's Mesh: stored arrays, nothing is drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }

        public void Clear()
        {
            vertices = null;
            triangles = null;
            uv = null;
        }
    }
}
