// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.Tasks.Task (the hooks a Behavior calls; gameObject/transform are the Behavior's).
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Lacks most of Behavior Designer's Task, such as its Owner property; only the lifecycle hooks
    /// and GetComponent are here.
    /// </summary>
    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;

        public virtual void OnAwake()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnConditionalAbort()
        {
        }

        public virtual void OnReset()
        {
        }

        protected T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal void Bind(GameObject owner)
        {
            gameObject = owner;
            transform = owner.transform;
        }

        internal bool IsBoundTo(GameObject owner)
        {
            return gameObject == owner;
        }

        internal Task Copy()
        {
            return (Task)MemberwiseClone();
        }
    }
}
