/*
 * Shared variable that holds a Unity Behaviour; converting a Behaviour into it needs an explicit
 * cast.
 */
namespace BehaviorDesigner.Runtime
{
    [System.Serializable]
    public class SharedBehaviour : SharedVariable<UnityEngine.Behaviour>
    {
        public static explicit operator SharedBehaviour(UnityEngine.Behaviour value) { return new SharedBehaviour { mValue = value }; }
    }
}
