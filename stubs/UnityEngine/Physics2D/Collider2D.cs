// Stand-in for Unity's UnityEngine.Collider2D (base of the 2D collider shapes; queries and contacts in PhysicsWorld).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] bool trigger, composite;
        [SerializeField] Vector2 shapeOffset;

        public Collider2D()
        {
            PhysicsWorld.dirty = true;
        }

        public bool isTrigger { get => trigger; set => trigger = value; }

        public Vector2 offset { get => shapeOffset; set { shapeOffset = value; PhysicsWorld.dirty = true; } }

        public bool usedByComposite { get => composite; set { composite = value; PhysicsWorld.dirty = true; } }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);

        public Bounds bounds
        {
            get
            {
                var s = BuildShape();
                if (s == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                return new Bounds(new Vector3((s.x0 + s.x1) / 2, (s.y0 + s.y1) / 2, transform.position.z), new Vector3(s.x1 - s.x0, s.y1 - s.y0, 0f));
            }
        }

        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results) => Physics2D.OverlapCollider(this, contactFilter, results);

        public int GetContacts(List<Collider2D> colliders) => PhysicsWorld.GetContacts(this, colliders);

        public bool IsTouching(Collider2D collider) => PhysicsWorld.IsTouching(this, collider);

        public bool OverlapPoint(Vector2 point) => BuildShape()?.Contains(point) == true;

        // World shape from the Transform (position, rotation, scale) and the shape's own values; null when none.
        internal virtual Shape2D BuildShape() => null;

        internal Vector2 ToWorld(Vector2 local) => transform.TransformPoint(local + shapeOffset);

        internal Shape2D WorldPoly(params Vector2[][] localRings)
        {
            var rings = new Vector2[localRings.Length][];
            for (int i = 0; i < rings.Length; i++)
            {
                rings[i] = new Vector2[localRings[i].Length];
                for (int j = 0; j < rings[i].Length; j++)
                {
                    rings[i][j] = ToWorld(localRings[i][j]);
                }
            }
            return Shape2D.Poly(rings);
        }
    }
}
