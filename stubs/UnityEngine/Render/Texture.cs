// Stand-in for Unity's Texture and RenderTexture (sizes and settings only) and their enums.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth and format are ignored here; Unity keeps both on the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create() => true;

        public void Release()
        {
        }
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }
}
