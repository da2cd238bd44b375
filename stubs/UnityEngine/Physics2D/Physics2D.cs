// Stand-in for Unity's UnityEngine.Physics2D (queries over the live colliders, and manual stepping).
// Queries hit triggers and hit colliders they start inside (Unity's defaults); results are nearest first.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static SimulationMode2D simulationMode { get; set; }

        public static bool Simulate(float step)
        {
            if (simulationMode != SimulationMode2D.Script)
            {
                return false;
            }
            PhysicsWorld.Step(step);
            return true;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // The overloads that take a layer mask always pass true for triggers here, while
            // Unity's follow the Physics2D.queriesHitTriggers setting (true by default), which
            // this stub does not have.
            return First(PhysicsWorld.Cast(origin, direction, 0f, distance, layerMask, true));
        }

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity)
        {
            return Fill(PhysicsWorld.Cast(origin, direction, 0f, distance, contactFilter.Mask, contactFilter.useTriggers), results);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return PhysicsWorld.Cast(origin, direction, 0f, distance, layerMask, true).ToArray();
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = PhysicsWorld.Cast(origin, direction, 0f, distance, layerMask, true);
            int n = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return First(PhysicsWorld.Cast(start, end - start, 0f, (end - start).magnitude, layerMask, true));
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(PhysicsWorld.Cast(origin, direction, radius, distance, layerMask, true));
        }

        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity)
        {
            return Fill(PhysicsWorld.Cast(origin, direction, radius, distance, contactFilter.Mask, contactFilter.useTriggers), results);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            var found = new List<Collider2D>();
            PhysicsWorld.Overlap(Shape2D.Circle(point, 0f), null, layerMask, true, found);
            return found.Count > 0 ? found[0] : null;
        }

        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            return PhysicsWorld.Overlap(Shape2D.Circle(point, radius), null, contactFilter.Mask, contactFilter.useTriggers, results);
        }

        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            return PhysicsWorld.Overlap(null, collider, contactFilter.Mask, contactFilter.useTriggers, results);
        }

        static RaycastHit2D First(List<RaycastHit2D> hits) => hits.Count > 0 ? hits[0] : default;

        static int Fill<T>(List<T> found, List<T> results)
        {
            results.Clear();
            results.AddRange(found);
            return found.Count;
        }
    }
}
