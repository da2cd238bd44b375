using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>
    /// Subclass of ExternalBehavior that has all of the same functionality. Prevents the users from seeing the different options within the Unity editor.
    /// </summary>
    [System.Serializable]
    public class ExternalBehaviorTree : ExternalBehavior
    {
    }
}
