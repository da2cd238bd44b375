// Stand-in for Unity's UnityEngine.Random (global generator; Range(int, int) excludes max, floats include it).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        /// <summary>
        /// Seeding repeats this stub's sequence, but System.Random gives other numbers than Unity's
        /// generator does for the same seed.
        /// </summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive == maxExclusive ? minInclusive : rng.Next(Math.Min(minInclusive, maxExclusive), Math.Max(minInclusive, maxExclusive));

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = rng.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
