// How LungeTowardsTarget moves the creature: through its CharacterMover, along a straight rigidbody path, or by rigidbody forces.
namespace BelowTheStone.Ai
{
    public enum LungeType
    {
        Character,
        RigidbodyLinear,
        RigidbodyForce
    }
}
