// Stand-in for Unity.Mathematics.Random (a small value-type generator, xorshift32; deterministic for a seed).
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct Random
    {
        public uint state;

        public Random(uint seed)
        {
            if (seed == 0)
            {
                throw new ArgumentException("Seed must be non-zero");
            }
            // Mixes the seed before use, so sequences differ from Unity.Mathematics.Random, which
            // does not mix the seed.
            state = math.Mix(seed);
        }

        public static Random CreateFromIndex(uint index)
        {
            // Unity derives this state differently, so the same index gives other numbers here.
            uint h = math.Mix(index * 0x9E3779B1u + 0x632BE5ABu);
            return new Random(h == 0 ? 0x1234567u : h);
        }

        // Marsaglia's xorshift32 step (13, 17, 5); the state never becomes zero.
        private uint NextState()
        {
            uint s = state;
            s ^= s << 13;
            s ^= s >> 17;
            s ^= s << 5;
            state = s;
            return s;
        }

        public bool NextBool() => (NextState() & 0x80000000u) != 0;

        // [min, max) from the high bits of the next state.
        private int Below(int min, int max) => min + (int)(((ulong)(uint)(max - min) * NextState()) >> 32);

        public int NextInt(int max) => Below(0, max);
        public int NextInt(int min, int max) => Below(min, max);
        public int2 NextInt2() => new int2((int)NextState(), (int)NextState());
        public int2 NextInt2(int2 max) => new int2(Below(0, max.x), Below(0, max.y));
        public int2 NextInt2(int2 min, int2 max) => new int2(Below(min.x, max.x), Below(min.y, max.y));

        // [0, 1) with 24 random bits.
        public float NextFloat() => (NextState() >> 8) * (1f / 16777216f);
        public float NextFloat(float max) => NextFloat() * max;
        public float NextFloat(float min, float max) => min + NextFloat() * (max - min);
        public float2 NextFloat2() => new float2(NextFloat(), NextFloat());
        public float2 NextFloat2(float2 max) => NextFloat2() * max;
        public float2 NextFloat2(float2 min, float2 max) => min + NextFloat2() * (max - min);
    }
}
