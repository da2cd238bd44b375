// Stand-in for Unity's renderer components (Renderer, SpriteRenderer, MeshRenderer, LineRenderer, MeshFilter): stored values, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        /// <summary>
        /// sharedMaterial and material are the same object here; Unity's material getter makes a
        /// per-renderer copy.
        /// </summary>
        public Material sharedMaterial => material;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
