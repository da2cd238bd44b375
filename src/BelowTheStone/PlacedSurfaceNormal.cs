/*
 * Stores one 2D normal vector; Copy returns a memberwise clone, which copies the Vector2 by value.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class PlacedSurfaceNormal : ICopyable<PlacedSurfaceNormal>
    {
        [SerializeField] private Vector2 normal;
        public Vector2 Normal { get => normal; }

        public PlacedSurfaceNormal(Vector2 normal)
        {
            this.normal = normal;
        }

        public ICopyable Copy()
        {
            return (ICopyable)MemberwiseClone();
        }
    }
}
