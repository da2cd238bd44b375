// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.ExternalBehavior (a tree asset; trees are editor data and not here).
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class ExternalBehavior : ScriptableObject
    {
    }
}
