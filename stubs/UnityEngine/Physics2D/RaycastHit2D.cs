// Stand-in for Unity's UnityEngine.RaycastHit2D (result of a 2D ray or circle cast).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        Collider2D hitCollider;
        Vector2 hitPoint;
        Vector2 hitNormal;
        float hitDistance;
        float hitFraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            hitCollider = collider;
            hitPoint = point;
            hitNormal = normal;
            hitDistance = distance;
            hitFraction = fraction;
        }

        public Collider2D collider => hitCollider;
        public Vector2 point => hitPoint;
        public Vector2 normal => hitNormal;
        public float distance => hitDistance;
        public float fraction => hitFraction;
        public Rigidbody2D rigidbody => hitCollider != null ? hitCollider.attachedRigidbody : null;

        public Transform transform
        {
            get
            {
                var body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return hitCollider != null ? hitCollider.transform : null;
            }
        }

        public static implicit operator bool(RaycastHit2D hit) => hit.hitCollider != null;
    }
}
