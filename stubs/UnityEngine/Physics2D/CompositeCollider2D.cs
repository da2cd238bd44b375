// Stand-in for Unity's UnityEngine.CompositeCollider2D: the set of the shapes of the colliders below it that
// have usedByComposite (queries and contacts report the composite for them).
namespace UnityEngine
{
    public class CompositeCollider2D : Collider2D
    {
        public void GenerateGeometry()
        {
            PhysicsWorld.dirty = true;
        }
    }
}
