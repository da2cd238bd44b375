// Stand-in for Unity's Sprite: a rectangle of a texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        internal SecondarySpriteTexture[] secondaryTextures = new SecondarySpriteTexture[0];

        public int GetSecondaryTextureCount() => secondaryTextures.Length;

        public int GetSecondaryTextures(SecondarySpriteTexture[] secondaryTexture)
        {
            int n = System.Math.Min(secondaryTexture.Length, secondaryTextures.Length);
            System.Array.Copy(secondaryTextures, secondaryTexture, n);
            return n;
        }

        /// <summary>
        /// The pivot is dropped here; Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public struct SecondarySpriteTexture
    {
        public string name;
        public Texture texture;
    }
}
