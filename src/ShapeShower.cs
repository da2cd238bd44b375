/*
 * Draws the outline of every path of the PolygonCollider2D on this object as gizmo lines in the
 * chosen colour. The modulo index joins the last point back to the first, so each path is drawn as
 * a closed loop. The previous gizmo colour is restored afterwards.
 */
using UnityEngine;

public class ShapeShower : MonoBehaviour
{
    PolygonCollider2D shape;
    public Color color;

    void OnDrawGizmos()
    {
        if (shape == null)
        {
            shape = GetComponent<PolygonCollider2D>();
        }

        Color gizmosColor = Gizmos.color;
        Gizmos.color = color;

        for (int pathIndex = 0; pathIndex < shape.pathCount; ++pathIndex)
        {
            Vector2[] positions = shape.GetPath(pathIndex);

            for (int posIndex = 0; posIndex < positions.Length; ++posIndex)
            {
                Gizmos.DrawLine(transform.TransformPoint(positions[posIndex] + shape.offset), transform.TransformPoint(positions[(posIndex + 1) % positions.Length] + shape.offset));
            }
        }

        Gizmos.color = gizmosColor;
    }
}
