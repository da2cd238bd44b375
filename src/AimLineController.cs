/*
 * Places and rotates an AimLine instance for a caller and forwards length changes to it. Disabling
 * this component destroys that instance's game object.
 */
using UnityEngine;

public class AimLineController : MonoBehaviour
{
    [SerializeField] private GameObject aimLinePrefab;
    private AimLine aimLine;

    void Awake()
    {
        
    }

    void OnDisable()
    {
        if (aimLine != null)
        {
            Destroy(aimLine.gameObject);
        }
    }

    public void SetAim(Vector2 position, Vector2 direction)
    {
        aimLine.transform.position = position;
        // Assigning transform.right turns the object so that its local x axis, the axis AimLine
        // scales, points along direction.
        aimLine.transform.right = direction;
    }

    public void SetAimLength(float length)
    {
        aimLine.SetLength(length);
    }
}
