/*
 * Casts 2D rays along the object's local right axis for up to lookDistance. It skips any collider
 * that shares this object's root, so the first hit is never the caster itself. The result is
 * cached in Hit. When not manually controlled, a ray is cast every frame. Otherwise the caller
 * aims with lookAt or look, and those calls point the transform and cast at once.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Looker : MonoBehaviour
{
    [SerializeField]
    private LayerMask raycastMask;
    /// <summary>
    /// Last result from fireRay or lookAll; its collider is null when nothing outside the own
    /// hierarchy was hit.
    /// </summary>
    private RaycastHit2D hit;
    private RaycastHit2D[] hitResults;
    private Collider2D[] selfColliders;
    [SerializeField]
    private float lookDistance = 1f;
    public bool manuallyControlledLook = true;

    public RaycastHit2D Hit => hit;

    void Awake()
    {
        // The buffer gets one slot more than the number of own colliders. Even if the ray crosses
        // every own collider, one slot is left for an outside hit.
        selfColliders = transform.root.GetComponentsInChildren<Collider2D>();
        hitResults = new RaycastHit2D[selfColliders.Length + 1];
    }

    private void Update()
    {
        if (!manuallyControlledLook)
        {
            fireRay();
        }
    }

    void OnDrawGizmosSelected()
    {
        Color gizmosColor = Gizmos.color;
        Gizmos.color = Color.white;

        Vector2 start = transform.position;
        Vector2 end = start + (Vector2)transform.right * lookDistance;

        Gizmos.DrawLine(start, end);

        if (hit.collider != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(start, hit.point);
            Gizmos.DrawCube(hit.point, new Vector3(0.1f, 0.1f, 0f));
        }

        Gizmos.color = gizmosColor;
    }

    /// <summary>
    /// Pointing right at the direction can leave up facing downward for leftward directions. A 180°
    /// turn around local X restores up while keeping right unchanged.
    /// </summary>
    public void setDirection(Vector2 direction)
    {
        transform.right = direction;

        if (transform.up.y < 0)
        {
            transform.Rotate(new Vector3(180, 0, 0), Space.Self);
        }
    }

    public void setLookDistance(float distance)
    {
        // Clamped to zero here, while the look overloads assign the distance unchecked.
        lookDistance = Mathf.Max(distance, 0);
    }

    public RaycastHit2D lookAt(Vector2 position)
    {
        setDirection((position - (Vector2)transform.position).normalized);
        return fireRay();
    }
    public RaycastHit2D look(Vector2 direction)
    {
        setDirection(direction);
        return fireRay();
    }

    public RaycastHit2D look(float distance)
    {
        lookDistance = distance;
        return fireRay();
    }

    public RaycastHit2D look(Vector2 direction, float distance)
    {
        setDirection(direction);
        lookDistance = distance;
        return fireRay();
    }

    /// <summary>
    /// Allocates on each call. The first kept hit, which is the nearest since RaycastAll orders by
    /// distance, is stored in hit. When no outside hit is found, hit keeps its previous value.
    /// </summary>
    public RaycastHit2D[] lookAll()
    {
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, transform.right, lookDistance, raycastMask);
        System.Collections.Generic.LinkedList<RaycastHit2D> hits_clean = new System.Collections.Generic.LinkedList<RaycastHit2D>();

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.root != transform.root)
            {
                if (hits_clean.Count == 0)
                {
                    hit = hits[i];
                }
                hits_clean.AddLast(hits[i]);
            }
        }

        return hits_clean.ToArray();
    }

    /// <summary>
    /// Returns the first buffered hit whose root differs from this one. With no such hit, it stores
    /// and returns an empty RaycastHit2D.
    /// </summary>
    private RaycastHit2D fireRay()
    {
        int count = Physics2D.RaycastNonAlloc(transform.position, transform.right, hitResults, lookDistance, raycastMask);

        for (int i = 0; i < count; i++)
        {
            if (hitResults[i].transform.root != transform.root)
            {
                hit = hitResults[i];
                return hit;
            }
        }

        hit = new RaycastHit2D();
        return hit;
    }
}
