// Stand-in for Unity's UnityEngine.Rigidbody2D (2D physics; no full solver, no rotation, mass 1, no gravity:
// PhysicsWorld moves it each step and stops it at walls).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] bool notSimulated;
        [SerializeField] RigidbodyType2D type;
        [SerializeField] float linearDrag;
        [SerializeField] RigidbodyConstraints2D frozen;
        internal Vector2 force;
        internal Vector2? moveTarget;

        public Rigidbody2D()
        {
            PhysicsWorld.dirty = true;
        }

        public Vector2 velocity { get; set; }

        public float drag { get => linearDrag; set => linearDrag = value; }

        public RigidbodyConstraints2D constraints { get => frozen; set => frozen = value; }

        public bool simulated { get => !notSimulated; set => notSimulated = !value; }

        public RigidbodyType2D bodyType { get => type; set { type = value; PhysicsWorld.dirty = true; } }

        /// <summary>
        /// Read-only here and taken straight from the transform, whereas Unity's
        /// Rigidbody2D.position also has a setter that moves the body directly.
        /// </summary>
        public Vector2 position => transform.position;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (type != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force;
            }
            else
            {
                this.force += force;
            }
        }

        // No rotation is simulated, so the point only matters for the torque, which is dropped.
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(force, mode);

        public void MovePosition(Vector2 position) => moveTarget = position;

        public int GetAttachedColliders(List<Collider2D> results)
        {
            results.Clear();
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>(true))
            {
                if (c.attachedRigidbody == this)
                {
                    results.Add(c);
                }
            }
            return results.Count;
        }

        public Vector2 GetRelativePoint(Vector2 relativePoint) => position + (Vector2)(transform.rotation * relativePoint);
    }
}
