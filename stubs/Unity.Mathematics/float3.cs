// Stand-in for Unity.Mathematics.float3 (three floats with component-wise operators).
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct float3
    {
        public float x;
        public float y;
        public float z;

        public float3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float3(float2 xy, float z) : this(xy.x, xy.y, z)
        {
        }

        public float2 xy => new float2(x, y);

        /// <summary>
        /// Unity.Mathematics.float3 also has subtraction of a scalar, division by a float3, unary
        /// minus and comparisons, which are absent here.
        /// </summary>
        public static float3 operator +(float3 a, float3 b) => new float3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static float3 operator +(float3 a, float b) => new float3(a.x + b, a.y + b, a.z + b);
        public static float3 operator -(float3 a, float3 b) => new float3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static float3 operator *(float3 a, float3 b) => new float3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float3 operator *(float3 a, float b) => new float3(a.x * b, a.y * b, a.z * b);
        public static float3 operator *(float a, float3 b) => new float3(a * b.x, a * b.y, a * b.z);
        public static float3 operator /(float3 a, float b) => new float3(a.x / b, a.y / b, a.z / b);
    }
}
