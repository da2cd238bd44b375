// Stand-in for Behavior Designer's BehaviorDesigner.Runtime.Behavior (ticks the one task it holds: OnAwake once, OnStart, OnUpdate while Running, OnEnd, then restarts).
using System;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>
    /// Runs one task as its whole tree, whereas Behavior Designer's Behavior runs a tree of
    /// composite and leaf tasks.
    /// </summary>
    public abstract class Behavior : MonoBehaviour
    {
        private Task rootTask;
        private bool running = true;
        [NonSerialized] private bool taskAwoken;
        [NonSerialized] private bool taskStarted;

        /// <summary>Host side: the task the tree asset would hold; null SharedVariable fields get empty values, as the editor gives them.</summary>
        public Task RootTask
        {
            get { return rootTask; }
            set { Take(value, false); }
        }

        // Binds the task to this object; a copy (for an Instantiated clone) gets its own SharedVariables.
        private void Take(Task task, bool copy)
        {
            rootTask = task = copy ? task.Copy() : task;
            taskAwoken = false;
            taskStarted = false;
            if (task == null)
            {
                return;
            }
            task.Bind(gameObject);
            for (Type t = task.GetType(); t != typeof(Task); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(f.FieldType) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    var v = (SharedVariable)f.GetValue(task);
                    if (v == null && !f.FieldType.IsAbstract)
                    {
                        f.SetValue(task, Activator.CreateInstance(f.FieldType));
                    }
                    else if (v != null && copy)
                    {
                        f.SetValue(task, v.Copy());
                    }
                }
            }
        }

        public void EnableBehavior()
        {
            running = true;
        }

        public void DisableBehavior(bool pause = false)
        {
            running = false;
            if (!pause && taskStarted)
            {
                taskStarted = false;
                rootTask.OnEnd();
            }
        }

        protected void Update()
        {
            if (!running || rootTask == null)
            {
                return;
            }
            if (!rootTask.IsBoundTo(gameObject))
            {
                Take(rootTask, true);
            }
            if (!taskAwoken)
            {
                taskAwoken = true;
                rootTask.OnAwake();
            }
            if (!taskStarted)
            {
                taskStarted = true;
                rootTask.OnStart();
            }
            TaskStatus status = rootTask.OnUpdate();
            // After OnEnd, the next Update starts the task over. Behavior Designer instead leaves
            // a finished tree stopped unless it is set to restart when complete.
            if (taskStarted && running && status != TaskStatus.Running)
            {
                taskStarted = false;
                rootTask.OnEnd();
            }
        }
    }
}
