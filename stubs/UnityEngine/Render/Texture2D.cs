// Stand-in for Unity's Texture2D: real 8-bit pixels (rows bottom to top), EncodeToPNG writes a valid PNG.
using System;
using Unity.Collections;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        static Texture2D black;
        internal readonly Color32[] pixels;
        readonly bool opaque;

        /// <summary>
        /// mipChain is ignored here, so only one level of pixels exists; Unity allocates a mip
        /// chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
            opaque = textureFormat == TextureFormat.RGB24;
            if (opaque)
            {
                Array.Fill(pixels, new Color32(0, 0, 0, 255));
            }
        }

        public static Texture2D blackTexture
        {
            get
            {
                if (black == null)
                {
                    black = new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = "BlackTexture" };
                }
                return black;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            Color32 c = color;
            if (opaque)
            {
                c.a = 255;
            }
            pixels[Index(x, y)] = c;
        }

        public Color GetPixel(int x, int y) => pixels[Index(x, y)];

        public Color[] GetPixels() => Array.ConvertAll(pixels, c => (Color)c);

        public NativeArray<T> GetPixelData<T>(int mipLevel) where T : struct => new NativeArray<T>((T[])(object)pixels, Allocator.None);

        public void Apply()
        {
        }

        public byte[] EncodeToPNG() => PngEncoder.Encode(width, height, pixels);

        // Out-of-range coordinates repeat, as with Unity's default wrap mode.
        int Index(int x, int y) => (y % height + height) % height * width + (x % width + width) % width;
    }
}
