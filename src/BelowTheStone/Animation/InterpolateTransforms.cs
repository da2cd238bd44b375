/*
 * Places this object between two transforms every frame, in edit mode too. Position is lerped and
 * rotation slerped by value, so a value of 0.25 sits a quarter of the way from start to end.
 */
using System;
using UnityEngine;

namespace BelowTheStone.Animation
{
[ExecuteAlways]
public class InterpolateTransforms : MonoBehaviour
{
    [SerializeField][Range(0,1)]
    private float value = 0;

    [SerializeField]
    private Transform startTransform;
    [SerializeField]
    private Transform endTransform;
    
    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.Lerp(startTransform.position, endTransform.position, value);
        transform.rotation = Quaternion.Slerp(startTransform.rotation,
            endTransform.rotation, value);
    }
}
}
