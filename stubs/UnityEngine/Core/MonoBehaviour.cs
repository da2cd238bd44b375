// Stand-in for Unity's UnityEngine.MonoBehaviour: script component with lifecycle messages, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal Messages messages;
        internal bool awoken;
        internal bool started;
        internal bool startQueued;
        internal bool enableSent;

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            // Here only a parameterless method is found and no argument can be passed, whereas
            // Unity's string overload takes an optional value for a coroutine with one parameter.
            System.Reflection.MethodInfo m = Messages.Find(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine(Messages.Call(this, m, null) as IEnumerator);
        }

        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(routine);

        public void StopAllCoroutines() => Scheduler.StopAll(this);

        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time);

        public void CancelInvoke() => Scheduler.CancelInvoke(this);

        public static void print(object message) => Debug.Log(message);
    }
}
