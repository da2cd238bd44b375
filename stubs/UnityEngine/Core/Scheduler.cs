// Stand-in for Unity's coroutine and Invoke scheduling: resumed after Update each frame, on scaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        private sealed class Call
        {
            internal MonoBehaviour owner;
            internal MethodInfo method;
            internal double at;
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<Call> invokes = new List<Call>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Advance(c);
            if (!c.done)
            {
                running.Add(c);
            }
            return c;
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested until it ends.
        private static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.resumeAt = 0;
            c.waitFor = null;
            c.waitOp = null;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator inner:
                        c.stack.Push(inner);
                        continue;
                    case WaitForSeconds w:
                        c.resumeAt = Time.now + w.seconds;
                        return;
                    case Coroutine other:
                        c.waitFor = other;
                        return;
                    case AsyncOperation op:
                        c.waitOp = op;
                        return;
                    // Any other yielded value resumes after the next frame's Update here, whereas
                    // Unity resumes WaitForFixedUpdate and WaitForEndOfFrame at their own points
                    // in the frame.
                    default:
                        return;
                }
            }
            c.done = true;
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null)
            {
                c.done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
            {
                if (c.owner == owner)
                {
                    c.done = true;
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            MethodInfo m = Messages.Find(owner.GetType(), name, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new Call { owner = owner, method = m, at = Time.now + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner) => invokes.RemoveAll(c => c.owner == owner);

        // After Update: resume the coroutines whose wait is over, then the due Invoke calls.
        internal static void Tick()
        {
            int n = running.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = running[i];
                if (c.done)
                {
                    continue;
                }
                // Here only a destroyed owner ends its coroutines, whereas Unity also stops them
                // when the owner's GameObject is deactivated.
                if (c.owner.destroyed)
                {
                    c.done = true;
                    continue;
                }
                if (c.lastFrame == Time.frameCount || (c.waitFor != null && !c.waitFor.done) ||
                    (c.waitOp != null && !c.waitOp.isDone) || c.resumeAt > Time.now + 1e-7)
                {
                    continue;
                }
                Advance(c);
            }
            running.RemoveAll(c => c.done);

            List<Call> due = invokes.FindAll(c => c.at <= Time.now + 1e-7);
            invokes.RemoveAll(c => c.at <= Time.now + 1e-7);
            foreach (Call c in due)
            {
                if (!c.owner.destroyed)
                {
                    Messages.Call(c.owner, c.method, null);
                }
            }
        }

        internal static void Reset()
        {
            running.Clear();
            invokes.Clear();
        }
    }
}
