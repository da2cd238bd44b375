/*
 * Shared variable that holds a CreatureEntityType; a creature type converts implicitly into a new
 * wrapper that holds it.
 */
namespace BehaviorDesigner.Runtime
{
    [System.Serializable]
    public class SharedCreatureEntity : SharedVariable<BelowTheStone.CreatureEntityType>
    {
        public static implicit operator SharedCreatureEntity(BelowTheStone.CreatureEntityType value) { return new SharedCreatureEntity { mValue = value }; }
    }
}
