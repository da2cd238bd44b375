// Simplex noise with values in [-1, 1], in 2D and 3D; noise2 is a second 2D field, independent of Noise2D.
using Unity.Mathematics;

namespace Noise
{
    public static class Simplex
    {
        public static readonly Field2D noise2 = new Field2D(new float2(1731.37f, -947.61f));

        public static float Noise(float3 position)
        {
            return noise.snoise(position);
        }

        public static float Noise(float x, float y, float z)
        {
            return noise.snoise(new float3(x, y, z));
        }

        public static float Noise2D(float x, float y)
        {
            return noise.snoise(new float2(x, y));
        }

        // A 2D simplex field sampled at an offset, so it does not repeat Noise2D.
        public class Field2D
        {
            private readonly float2 offset;

            public Field2D(float2 offset)
            {
                this.offset = offset;
            }

            public double Evaluate(double x, double y)
            {
                return noise.snoise(new float2((float)x, (float)y) + offset);
            }
        }
    }
}
