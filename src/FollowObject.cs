// Keeps this object at its offset from an attached object while that object exists.
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    private Transform target;
    private Vector3 offset;

    public void AttachObject(Transform target)
    {
        this.target = target;
        offset = transform.position - target.position;
    }

    private void LateUpdate()
    {
        if (target)
            transform.position = target.position + offset;
    }
}
