// Stand-in for Unity's UnityEngine.Events.UnityEventBase (only listeners added in code exist; no persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> calls;

        public void RemoveAllListeners()
        {
            calls?.Clear();
        }

        internal void AddCall(Delegate call)
        {
            (calls ??= new List<Delegate>()).Add(call);
        }

        // A copy, so that listeners added or removed while invoking take effect from the next Invoke.
        internal Delegate[] Calls()
        {
            return calls == null ? Array.Empty<Delegate>() : calls.ToArray();
        }
    }
}
