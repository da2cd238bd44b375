/*
 * Scales this object's transform on its local x axis so the aim line's drawn length follows
 * SetLength.
 */
using UnityEngine;

public class AimLine : MonoBehaviour
{
    private LineRenderer line;

    void Awake()
    {
        line = GetComponent<LineRenderer>();
    }

    public void SetLength(float length)
    {
        line.transform.localScale = new Vector3(length, 1f, 1f);
    }

}
