/*
 * The non-generic base lets DataTable detect wrapped values without knowing T; Copy copies data by
 * assignment.
 */
using UnityEngine;

public class ValueData
{

}

public class ValueData<T> : ValueData, ICopyable<T>
{
    public T data;

    public ICopyable Copy()
    {
        return new ValueData<T>() { data = data };
    }
}
