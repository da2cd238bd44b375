/*
 * Wraps a SoundEffectGroup as a shared variable; a plain group converts implicitly into a new
 * wrapper that holds it.
 */
namespace BehaviorDesigner.Runtime
{
    [System.Serializable]
    public class SharedSoundEffectGroup : SharedVariable<BelowTheStone.SoundEffectGroup>
    {
        public static implicit operator SharedSoundEffectGroup(BelowTheStone.SoundEffectGroup value) { return new SharedSoundEffectGroup { mValue = value }; }
    }
}
