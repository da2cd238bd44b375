using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>
    /// Subclass of Behavior that has all of the same functionality. Prevents the users from seeing the different options within the Unity editor.
    /// </summary>
    [AddComponentMenu("Behavior Designer/Behavior Tree")]
    public class BehaviorTree : Behavior
    {
    }
}
