// Stand-in for Unity's Graphics: texture copies move pixels between Texture2Ds; command buffers do nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src is Texture2D from && dst is Texture2D to)
            {
                Array.Copy(from.pixels, to.pixels, Math.Min(from.pixels.Length, to.pixels.Length));
            }
        }

        public static void ExecuteCommandBuffer(CommandBuffer buffer)
        {
        }
    }
}
