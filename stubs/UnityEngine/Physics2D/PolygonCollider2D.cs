// Stand-in for Unity's UnityEngine.PolygonCollider2D (closed paths in local space; holes by the even-odd rule).
using System.Collections.Generic;

namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] List<Vector2[]> paths = new List<Vector2[]>();

        public int pathCount
        {
            get => paths.Count;
            set
            {
                while (paths.Count < value)
                {
                    paths.Add(new Vector2[0]);
                }
                paths.RemoveRange(value, paths.Count - value);
                PhysicsWorld.dirty = true;
            }
        }

        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();

        public void SetPath(int index, Vector2[] points)
        {
            if (index >= paths.Count)
            {
                pathCount = index + 1;
            }
            paths[index] = (Vector2[])points.Clone();
            PhysicsWorld.dirty = true;
        }

        internal override Shape2D BuildShape()
        {
            var rings = paths.FindAll(p => p.Length >= 3);
            return rings.Count > 0 ? WorldPoly(rings.ToArray()) : null;
        }
    }
}
