// Stand-in for Unity.Mathematics.math (constructors, component-wise functions, integer hashes).
using System;
#pragma warning disable CS8981

namespace Unity.Mathematics
{
    /// <summary>
    /// Holds only a few of Unity.Mathematics.math's overloads; sin, floor and length, for example,
    /// have no float3 or int forms here.
    /// </summary>
    public static class math
    {
        public const float PI = 3.14159265f;

        public static int2 int2(int x, int y) => new int2(x, y);
        public static int2 int2(int v) => new int2(v, v);
        public static int3 int3(int x, int y, int z) => new int3(x, y, z);
        public static float2 float2(float x, float y) => new float2(x, y);
        public static float2 float2(float v) => new float2(v);
        public static float3 float3(float x, float y, float z) => new float3(x, y, z);
        public static float3 float3(float2 xy, float z) => new float3(xy, z);

        public static int min(int a, int b) => a < b ? a : b;
        public static int max(int a, int b) => a > b ? a : b;
        public static float min(float a, float b) => MathF.Min(a, b);
        public static float max(float a, float b) => MathF.Max(a, b);
        public static float abs(float x) => MathF.Abs(x);
        public static float sin(float x) => MathF.Sin(x);
        public static float2 sin(float2 x) => new float2(MathF.Sin(x.x), MathF.Sin(x.y));
        public static float pow(float x, float y) => MathF.Pow(x, y);
        public static float atan2(float y, float x) => MathF.Atan2(y, x);
        public static float floor(float x) => MathF.Floor(x);
        public static float2 floor(float2 x) => new float2(MathF.Floor(x.x), MathF.Floor(x.y));
        public static float frac(float x) => x - MathF.Floor(x);
        public static float2 frac(float2 x) => x - floor(x);
        public static float3 frac(float3 x) => new float3(frac(x.x), frac(x.y), frac(x.z));
        public static float dot(float2 a, float2 b) => a.x * b.x + a.y * b.y;
        public static float dot(float3 a, float3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float length(float2 x) => MathF.Sqrt(dot(x, x));
        public static float distancesq(float2 a, float2 b) => dot(a - b, a - b);
        public static float distance(float2 a, float2 b) => length(a - b);

        public static float remap(float srcStart, float srcEnd, float dstStart, float dstEnd, float x) =>
            dstStart + (x - srcStart) / (srcEnd - srcStart) * (dstEnd - dstStart);

        /// <summary>
        /// These hashes give other values than Unity.Mathematics.math.hash, so anything seeded from
        /// them differs from what Unity would produce.
        /// </summary>
        public static uint hash(int2 v) => Fold(Fold(0x6A09E667u, (uint)v.x), (uint)v.y);
        public static uint hash(int3 v) => Fold(Fold(Fold(0x6A09E667u, (uint)v.x), (uint)v.y), (uint)v.z);
        public static uint hash(float2 v) => Fold(Fold(0xBB67AE85u, Bits(v.x)), Bits(v.y));
        public static uint hash(float3 v) => Fold(Fold(Fold(0xBB67AE85u, Bits(v.x)), Bits(v.y)), Bits(v.z));

        private static uint Bits(float f) => (uint)BitConverter.SingleToInt32Bits(f);

        private static uint Fold(uint h, uint c) => Mix(h ^ (c * 0x9E3779B1u + 0x7F4A7C15u + (h << 6) + (h >> 2)));

        // A 32-bit avalanche mix (bijective, so zero only maps to zero).
        internal static uint Mix(uint h)
        {
            h ^= h >> 16;
            h *= 0x85EBCA6Bu;
            h ^= h >> 13;
            h *= 0xC2B2AE35u;
            h ^= h >> 16;
            return h;
        }
    }
}
