// Extension methods for finding an object's root, its main components and its position.
using Unity.Collections;
using UnityEngine;

public static class ObjectExtensions
{
    public static Vector3 ObjectPosition(this GameObject obj)
    {
        return obj.transform.position;
    }

    public static Vector3 ObjectPosition(this Component component)
    {
        return component.transform.position;
    }

    // The top object of the hierarchy the object is in, which holds the entity's main components.
    public static GameObject GetRootObject(this GameObject obj)
    {
        return obj.transform.root.gameObject;
    }

    public static GameObject GetRootObject(this Component component)
    {
        return component.transform.root.gameObject;
    }

    public static GameObject GetRootObject(this RaycastHit2D hit)
    {
        return hit.transform.root.gameObject;
    }

    // The first T in the whole hierarchy of the object's root.
    public static T FindMainComponentInObject<T>(this GameObject obj)
    {
        return obj.GetRootObject().GetComponentInChildren<T>();
    }

    public static T FindMainComponentInObject<T>(this Component component)
    {
        return component.gameObject.FindMainComponentInObject<T>();
    }

    public static RectTransform AsRectTransform(this Transform transform)
    {
        return (RectTransform)transform;
    }

    // The element at (x, y) of an array laid out row by row, width elements a row.
    public static T Get2D<T>(this NativeArray<T> array, int width, int x, int y) where T : struct
    {
        return array[x + y * width];
    }
}
