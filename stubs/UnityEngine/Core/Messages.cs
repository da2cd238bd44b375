// Stand-in for Unity's message dispatch: lifecycle and named methods found by reflection (cached per type) and called safely.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy;

        private static readonly Dictionary<Type, Messages> byType = new Dictionary<Type, Messages>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> named = new Dictionary<(Type, string, int), MethodInfo>();

        internal static Messages Of(Type t)
        {
            if (!byType.TryGetValue(t, out Messages m))
            {
                m = new Messages
                {
                    Awake = Find(t, "Awake", 0),
                    OnEnable = Find(t, "OnEnable", 0),
                    Start = Find(t, "Start", 0),
                    Update = Find(t, "Update", 0),
                    FixedUpdate = Find(t, "FixedUpdate", 0),
                    LateUpdate = Find(t, "LateUpdate", 0),
                    OnGUI = Find(t, "OnGUI", 0),
                    OnDisable = Find(t, "OnDisable", 0),
                    OnDestroy = Find(t, "OnDestroy", 0)
                };
                byType[t] = m;
            }
            return m;
        }

        internal static Messages Of(MonoBehaviour mb) => mb.messages ?? (mb.messages = Of(mb.GetType()));

        // The most derived instance method of that name (any access) with the given parameter count (-1: one or none).
        internal static MethodInfo Find(Type t, string name, int paramCount)
        {
            var key = (t, name, paramCount);
            if (named.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type c = t; found == null && c != null && c != typeof(MonoBehaviour) && c != typeof(ScriptableObject) && c != typeof(Object); c = c.BaseType)
            {
                foreach (MethodInfo m in c.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 ? n <= 1 : n == paramCount))
                    {
                        if (found == null || n == 1)
                        {
                            found = m;
                        }
                    }
                }
            }
            named[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // Calls the named method on the MonoBehaviours of go (with arg if it takes one); true if any had it.
        internal static bool Send(GameObject go, string method, object arg, bool enabledOnly)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && (!enabledOnly || mb.enabledField))
                {
                    MethodInfo m = Find(mb.GetType(), method, -1);
                    if (m != null)
                    {
                        any = true;
                        Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
                    }
                }
            }
            return any;
        }
    }
}
