// Keeps a list of the child objects of its transform, collected in the editor and again on Awake.
using System.Collections.Generic;
using UnityEngine;

public class ChildObjectList : MonoBehaviour
{
    [SerializeField] private List<GameObject> childList = new List<GameObject>();

    public List<GameObject> ChildList => childList;

    private void Awake()
    {
        OnValidate();
    }

    private void OnValidate()
    {
        childList.Clear();
        for (int i = 0; i < transform.childCount; i++)
            childList.Add(transform.GetChild(i).gameObject);
    }
}
