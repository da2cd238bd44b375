// Stand-in for Unity's UnityEngine.CircleCollider2D (radius scaled by the larger axis of its Transform's scale).
using System;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float circleRadius = 0.5f;

        public float radius { get => circleRadius; set { circleRadius = value; PhysicsWorld.dirty = true; } }

        internal override Shape2D BuildShape()
        {
            var c = ToWorld(Vector2.zero);
            float sx = (ToWorld(Vector2.right) - c).magnitude, sy = (ToWorld(Vector2.up) - c).magnitude;
            return Shape2D.Circle(c, circleRadius * Math.Max(sx, sy));
        }
    }
}
