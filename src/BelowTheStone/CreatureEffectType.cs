// What an old-style CreatureEffectData does to a creature.
namespace BelowTheStone
{
    public enum CreatureEffectType
    {
        none,
        movementSpeed,
        stun
    }
}
