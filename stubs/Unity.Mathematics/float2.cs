// Stand-in for Unity.Mathematics.float2 (two floats with component-wise operators).
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct float2
    {
        public float x;
        public float y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float2(float v) : this(v, v)
        {
        }

        public float2 xy => new float2(x, y);
        public float3 xyx => new float3(x, y, x);

        /// <summary>
        /// Only these operators and two swizzles exist; Unity.Mathematics.float2 also has unary
        /// minus, comparison and modulo operators and many more swizzles.
        /// </summary>
        public static float2 operator +(float2 a, float2 b) => new float2(a.x + b.x, a.y + b.y);
        public static float2 operator +(float2 a, float b) => new float2(a.x + b, a.y + b);
        public static float2 operator +(float a, float2 b) => new float2(a + b.x, a + b.y);
        public static float2 operator -(float2 a, float2 b) => new float2(a.x - b.x, a.y - b.y);
        public static float2 operator -(float2 a, float b) => new float2(a.x - b, a.y - b);
        public static float2 operator -(float a, float2 b) => new float2(a - b.x, a - b.y);
        public static float2 operator *(float2 a, float2 b) => new float2(a.x * b.x, a.y * b.y);
        public static float2 operator *(float2 a, float b) => new float2(a.x * b, a.y * b);
        public static float2 operator *(float a, float2 b) => new float2(a * b.x, a * b.y);
        public static float2 operator /(float2 a, float2 b) => new float2(a.x / b.x, a.y / b.y);
        public static float2 operator /(float2 a, float b) => new float2(a.x / b, a.y / b);

        public static implicit operator float2(UnityEngine.Vector2 v) => new float2(v.x, v.y);
        public static implicit operator UnityEngine.Vector2(float2 v) => new UnityEngine.Vector2(v.x, v.y);
    }
}
