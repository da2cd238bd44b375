// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.SharedVariable and SharedVariable<T> (a plain value holder; no variable sharing between tasks).
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        internal SharedVariable Copy()
        {
            return (SharedVariable)MemberwiseClone();
        }
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] protected T mValue;

        public T Value
        {
            get { return mValue; }
            set { mValue = value; }
        }
    }
}
