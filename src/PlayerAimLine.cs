/*
 * A single shared aim line that follows an attached object and points along the last aim
 * direction. The static methods reach the one instance held in S, which the first Enable loads
 * from Addressables.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using BelowTheStone;

public class PlayerAimLine : MonoBehaviour
{
    static PlayerAimLine S;
    
    [SerializeField] float lineLength = 1;

    LineRenderer line;
    GameObject objectAttachedTo;
    Vector2 aimDirection;

    void Awake()
    {
        // The latest instance to wake replaces any earlier one in S.
        S = this;
        line = GetComponent<LineRenderer>();
    }

    void Update()
    {
        if(objectAttachedTo)
        {
            transform.position = objectAttachedTo.ObjectPosition();
            transform.right = aimDirection;
        }
    }

    public static void Enable(GameObject attachTo)
    {
        if(S == null)
        {
            // WaitForCompletion blocks until the prefab exists, and the prefab's Awake fills S,
            // which the next line needs. The sibling index puts the line just after attachTo in
            // its parent's child order.
            Addressables.InstantiateAsync("PlayerAimLinePrefab").WaitForCompletion();
            S.transform.SetSiblingIndex(attachTo.transform.GetSiblingIndex() + 1);
        }
        S.gameObject.SetActive(true);
        S.objectAttachedTo = attachTo;
    }

    public static void Disable()
    {
        if(S)
        {
            S?.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// SetAim and SetLength expect Enable to have created the instance already.
    /// </summary>
    public static void SetAim(Vector2 aimDirection)
    {
        S.aimDirection = aimDirection;
    }

    public static void SetLength(float length)
    {
        // The length is applied as the X scale, so a length of 2 doubles the line along its own
        // right axis.
        S.line.transform.localScale = new Vector3(length, 1, 1);
    }
}
