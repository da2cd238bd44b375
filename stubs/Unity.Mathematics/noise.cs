// Stand-in for Unity.Mathematics.noise: simplex noise (2D, 3D) and classic Perlin noise (2D), output about [-1, 1].
using System;
#pragma warning disable CS8981

namespace Unity.Mathematics
{
    public static class noise
    {
        private const float F2 = 0.3660254f;  // (sqrt(3) - 1) / 2
        private const float G2 = 0.21132487f; // (3 - sqrt(3)) / 6

        // A hashed lattice point picks one of 16 unit gradient directions (2D) or 12 cube edge directions (3D).
        private static uint Lattice(int x, int y, int z) => math.Mix((uint)x * 0x8DA6B343u ^ (uint)y * 0xD8163841u ^ (uint)z * 0xCB1AB31Fu ^ 0x2545F491u);

        private static readonly float[] Cos16 = new float[16], Sin16 = new float[16];

        static noise()
        {
            for (int k = 0; k < 16; k++)
            {
                Cos16[k] = MathF.Cos(k * MathF.PI / 8f);
                Sin16[k] = MathF.Sin(k * MathF.PI / 8f);
            }
        }

        private static float Grad2(int x, int y, float dx, float dy)
        {
            uint k = Lattice(x, y, 0) >> 28;
            return Cos16[k] * dx + Sin16[k] * dy;
        }

        private static float Grad3(int x, int y, int z, float dx, float dy, float dz)
        {
            switch (Lattice(x, y, z) % 12u)
            {
                case 0: return dx + dy;
                case 1: return -dx + dy;
                case 2: return dx - dy;
                case 3: return -dx - dy;
                case 4: return dx + dz;
                case 5: return -dx + dz;
                case 6: return dx - dz;
                case 7: return -dx - dz;
                case 8: return dy + dz;
                case 9: return -dy + dz;
                case 10: return dy - dz;
                default: return -dy - dz;
            }
        }

        private static int Floor(float f) => (int)MathF.Floor(f);

        public static float snoise(float2 v)
        {
            float s = (v.x + v.y) * F2;
            int i = Floor(v.x + s), j = Floor(v.y + s);
            float t = (i + j) * G2;
            float x0 = v.x - i + t, y0 = v.y - j + t;
            int i1 = x0 > y0 ? 1 : 0, j1 = 1 - i1;
            float n = Corner2(i, j, x0, y0)
                + Corner2(i + i1, j + j1, x0 - i1 + G2, y0 - j1 + G2)
                + Corner2(i + 1, j + 1, x0 - 1f + 2f * G2, y0 - 1f + 2f * G2);
            // Unity scales its 2D simplex by 130 over its own gradient set; this 99.2 goes with
            // the 16 unit gradients here, so the values are not Unity's.
            return 99.2f * n;
        }

        private static float Corner2(int i, int j, float x, float y)
        {
            float t = 0.5f - x * x - y * y;
            return t <= 0f ? 0f : t * t * t * t * Grad2(i, j, x, y);
        }

        public static float snoise(float3 v)
        {
            float s = (v.x + v.y + v.z) / 3f;
            int i = Floor(v.x + s), j = Floor(v.y + s), k = Floor(v.z + s);
            float t = (i + j + k) / 6f;
            float x0 = v.x - i + t, y0 = v.y - j + t, z0 = v.z - k + t;
            // Walk the simplex from the origin corner along the axes in order of decreasing offset.
            int i1, j1, k1, i2, j2, k2;
            if (x0 >= y0)
            {
                if (y0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
                else if (x0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 0; k2 = 1; }
                else { i1 = 0; j1 = 0; k1 = 1; i2 = 1; j2 = 0; k2 = 1; }
            }
            else
            {
                if (y0 < z0) { i1 = 0; j1 = 0; k1 = 1; i2 = 0; j2 = 1; k2 = 1; }
                else if (x0 < z0) { i1 = 0; j1 = 1; k1 = 0; i2 = 0; j2 = 1; k2 = 1; }
                else { i1 = 0; j1 = 1; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
            }
            const float G3 = 1f / 6f;
            float n = Corner3(i, j, k, x0, y0, z0)
                + Corner3(i + i1, j + j1, k + k1, x0 - i1 + G3, y0 - j1 + G3, z0 - k1 + G3)
                + Corner3(i + i2, j + j2, k + k2, x0 - i2 + 2f * G3, y0 - j2 + 2f * G3, z0 - k2 + 2f * G3)
                + Corner3(i + 1, j + 1, k + 1, x0 - 1f + 3f * G3, y0 - 1f + 3f * G3, z0 - 1f + 3f * G3);
            return 32f * n;
        }

        private static float Corner3(int i, int j, int k, float x, float y, float z)
        {
            float t = 0.6f - x * x - y * y - z * z;
            return t <= 0f ? 0f : t * t * t * t * Grad3(i, j, k, x, y, z);
        }

        public static float cnoise(float2 v)
        {
            int i = Floor(v.x), j = Floor(v.y);
            float fx = v.x - i, fy = v.y - j;
            float u = Fade(fx), w = Fade(fy);
            float a = Grad2(i, j, fx, fy), b = Grad2(i + 1, j, fx - 1f, fy);
            float c = Grad2(i, j + 1, fx, fy - 1f), d = Grad2(i + 1, j + 1, fx - 1f, fy - 1f);
            float bottom = a + (b - a) * u, top = c + (d - c) * u;
            // Unity's cnoise scales by 2.3 over its own gradients, so the results here are not
            // Unity's.
            return 1.4142135f * (bottom + (top - bottom) * w);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);
    }
}
