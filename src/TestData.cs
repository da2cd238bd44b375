/*
 * Sample ICopyable whose Copy is a shallow MemberwiseClone, copying its float field.
 */
using UnityEngine;

public class TestData : ICopyable<TestData>
{
    public float data = 2323;

    public ICopyable Copy()
    {
        return (ICopyable)MemberwiseClone();
    }
}
