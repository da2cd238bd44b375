/*
 * Serializable min–max pairs with a random sample. The float version can return max, while the int
 * version excludes it: RangeInt(1, 3).Value gives only 1 or 2.
 */
using UnityEngine;

[System.Serializable]
public class RangeFloat
{
    public float min = 0;
    public float max = 1;

    public float Diff => max - min;

    public RangeFloat(float minValue, float maxValue)
    {
        min = minValue;
        max = maxValue;
    }

    public Vector2 ToVector => new Vector2(min, max);
    public float Value => UnityEngine.Random.Range(min, max);
}

[System.Serializable]
public class RangeInt
{
    public int min = 0;
    public int max = 1;

    public RangeInt(int minValue, int maxValue)
    {
        min = minValue;
        max = maxValue;
    }

    public Vector2Int ToVector => new Vector2Int(min, max);
    public int Value => UnityEngine.Random.Range(min, max);
}
