// Base of a component of which one instance is current: Awake makes the newest instance Current.
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Current { get; private set; }

    protected virtual void Awake()
    {
        Current = (T)this;
    }
}
