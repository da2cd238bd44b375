// The game's seedable random numbers (xorshift32), set from the launch time in Game.GameStart.
using System.Collections.Generic;
using UnityEngine;

public static class Rand
{
    private const uint DefaultState = 2463534242u;

    private static uint state = DefaultState;

    // A xorshift state of 0 would stay 0 forever, so seed 0 falls back to the default state.
    public static void SetSeed(uint seed)
    {
        state = seed != 0 ? seed : DefaultState;
    }

    public static uint Next()
    {
        state ^= state << 13;
        state ^= state >> 17;
        state ^= state << 5;
        return state;
    }

    // A number in [0, max).
    public static uint Next(uint max)
    {
        return (uint)(((ulong)Next() * max) >> 32);
    }

    // A number in [0, 1).
    public static float NextFloat()
    {
        return (Next() >> 8) * (1f / 16777216f);
    }

    // A number in [min, max).
    public static int Range(int min, int max)
    {
        return min + (int)Next((uint)(max - min));
    }

    // A number in [min, max], both ends included.
    public static int RangeInc(int min, int max)
    {
        return Range(min, max + 1);
    }

    public static float Range(float min, float max)
    {
        return min + NextFloat() * (max - min);
    }

    public static Vector2 OnUnitCircle()
    {
        float angle = NextFloat() * 2f * Mathf.PI;
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    public static Vector2 PointIn2DRange(float xMin, float xMax, float yMin, float yMax)
    {
        return new Vector2(Range(xMin, xMax), Range(yMin, yMax));
    }

    // Both ends of each range are included.
    public static Vector2Int PointIn2DRange(int xMin, int xMax, int yMin, int yMax)
    {
        return new Vector2Int(RangeInc(xMin, xMax), RangeInc(yMin, yMax));
    }

    public static T Pick<T>(IList<T> list)
    {
        return list[Range(0, list.Count)];
    }
}
