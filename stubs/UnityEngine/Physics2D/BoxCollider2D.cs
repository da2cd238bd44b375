// Stand-in for Unity's UnityEngine.BoxCollider2D (a box, rotated and scaled with its Transform).
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 boxSize = Vector2.one;

        public Vector2 size { get => boxSize; set { boxSize = value; PhysicsWorld.dirty = true; } }

        internal override Shape2D BuildShape()
        {
            float x = boxSize.x / 2, y = boxSize.y / 2;
            return WorldPoly(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) });
        }
    }
}
