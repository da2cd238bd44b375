// Shared 2D physics queries: the game's contact filters, result lists that queries fill, and picks that skip the caster's own colliders.
using System.Collections.Generic;
using UnityEngine;

public static class PhysUtil
{
    public static readonly List<RaycastHit2D> raycastResults = new List<RaycastHit2D>(32);
    public static readonly List<Collider2D> overlapResults = new List<Collider2D>(32);

    public static readonly ContactFilter2D noTriggers = new ContactFilter2D { useTriggers = false };
    public static readonly ContactFilter2D hitboxFilter = LayerFilter(true, "Hitbox");
    public static readonly ContactFilter2D levelColliderFilter = LayerFilter(false, "Level");
    public static readonly ContactFilter2D meleeRaycastFilter = LayerFilter(true, "Level", "Hitbox");
    public static readonly int UILayerMask = LayerMask.GetMask("UI");

    private static ContactFilter2D LayerFilter(bool useTriggers, params string[] layers)
    {
        return new ContactFilter2D { useTriggers = useTriggers, useLayerMask = true, layerMask = LayerMask.GetMask(layers) };
    }

    // Fills raycastResults with every hit along the ray.
    public static void Raycast(Vector2 origin, Vector2 direction, ContactFilter2D filter, float distance)
    {
        Physics2D.Raycast(origin, direction, filter, raycastResults, distance);
    }

    public static void SortRaycastsByDistance()
    {
        raycastResults.Sort((a, b) => a.distance.CompareTo(b.distance));
    }

    // Index in raycastResults of the nearest hit outside self's hierarchy, or -1.
    public static int GetClosestNonselfRayHitIndex(Transform self)
    {
        Transform selfRoot = self.root;
        int closest = -1;
        for (int i = 0; i < raycastResults.Count; i++)
        {
            if (raycastResults[i].transform.root == selfRoot)
                continue;
            if (closest == -1 || raycastResults[i].distance < raycastResults[closest].distance)
                closest = i;
        }
        return closest;
    }

    public static RaycastHit2D GetClosestNonselfRayHit(Transform self)
    {
        int index = GetClosestNonselfRayHitIndex(self);
        return index == -1 ? default : raycastResults[index];
    }

    // The first hit in raycastResults, in list order, that is not on self's object.
    public static RaycastHit2D FindFirstRayHitIgnoreSelf(Rigidbody2D self)
    {
        Transform selfRoot = self.transform.root;
        foreach (RaycastHit2D hit in raycastResults)
        {
            if (hit.transform.root != selfRoot)
                return hit;
        }
        return default;
    }

    // The nearest hit of an unlimited ray that is not on self's object.
    public static RaycastHit2D RaycastIgnoreSelf(Vector2 origin, Vector2 direction, Rigidbody2D self)
    {
        return RaycastIgnoreSelf(origin, direction, self.gameObject, noTriggers);
    }

    public static RaycastHit2D RaycastIgnoreSelf(Vector2 origin, Vector2 direction, GameObject self, ContactFilter2D filter)
    {
        Raycast(origin, direction, filter, float.PositiveInfinity);
        return GetClosestNonselfRayHit(self.transform);
    }

    // The root object of each collider, each object once.
    public static IEnumerable<GameObject> ListUniqueObjects(List<Collider2D> colliders)
    {
        HashSet<GameObject> seen = new HashSet<GameObject>();
        foreach (Collider2D collider in colliders)
        {
            GameObject root = collider.GetRootObject();
            if (seen.Add(root))
                yield return root;
        }
    }
}
