// Stand-in for Unity's native object registry and player loop: live objects, lifecycle messages, deferred Destroy, the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineCore
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<Type, List<Object>> byType = new Dictionary<Type, List<Object>>();
        private static readonly Dictionary<Type, List<List<Object>>> listsFor = new Dictionary<Type, List<List<Object>>>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        private static bool dirty;

        internal static void AddGameObject(GameObject g) => gameObjects.Add(g);

        internal static void AddComponent(Component c)
        {
            Register(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
        }

        private static void Register(Object o)
        {
            Type t = o.GetType();
            if (!byType.TryGetValue(t, out List<Object> list))
            {
                list = new List<Object>();
                byType[t] = list;
                foreach (KeyValuePair<Type, List<List<Object>>> kv in listsFor)
                {
                    if (kv.Key.IsAssignableFrom(t))
                    {
                        kv.Value.Add(list);
                    }
                }
            }
            list.Add(o);
        }

        // Every live (not destroyed) component or ScriptableObject that is a T, active or not (prefab assets included: check activeInHierarchy).
        internal static IEnumerable<T> LiveComponents<T>()
        {
            if (!listsFor.TryGetValue(typeof(T), out List<List<Object>> lists))
            {
                lists = new List<List<Object>>();
                foreach (KeyValuePair<Type, List<Object>> kv in byType)
                {
                    if (typeof(T).IsAssignableFrom(kv.Key))
                    {
                        lists.Add(kv.Value);
                    }
                }
                listsFor[typeof(T)] = lists;
            }
            for (int j = 0; j < lists.Count; j++)
            {
                List<Object> l = lists[j];
                for (int i = 0; i < l.Count; i++)
                {
                    if (!l[i].destroyed)
                    {
                        yield return (T)(object)l[i];
                    }
                }
            }
        }

        // Calls the method on every enabled MonoBehaviour of go that has it, with arg if it takes one parameter.
        internal static void SendMessageToComponents(GameObject go, string method, object arg) => Messages.Send(go, method, arg, true);

        internal static Component AddComponentTo(GameObject g, Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                return ReplaceTransform(g, t);
            }
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
            {
                Debug.LogError("AddComponent: " + t + " is not a component type that can be added.");
                return null;
            }
            foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (r != null && g.GetComponent(r) == null)
                    {
                        AddComponentTo(g, r);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = g;
            g.components.Add(c);
            AddComponent(c);
            SerializedData.FillDefaults(c);
            if (c is MonoBehaviour mb && g.activeInHierarchy)
            {
                Wake(mb);
            }
            return c;
        }

        private static Transform ReplaceTransform(GameObject g, Type t)
        {
            Transform old = g.transformField;
            if (old.GetType() == t)
            {
                return old;
            }
            var n = (Transform)Activator.CreateInstance(t, true);
            n.go = g;
            n.localPositionField = old.localPositionField;
            n.localRotationField = old.localRotationField;
            n.localScaleField = old.localScaleField;
            n.parentField = old.parentField;
            if (old.parentField != null)
            {
                List<Transform> siblings = old.parentField.children;
                siblings[siblings.IndexOf(old)] = n;
            }
            n.children.AddRange(old.children);
            foreach (Transform c in n.children)
            {
                c.parentField = n;
            }
            g.components[g.components.IndexOf(old)] = n;
            g.transformField = n;
            old.destroyed = true;
            dirty = true;
            AddComponent(n);
            return n;
        }

        internal static void AddScriptableObject(ScriptableObject so)
        {
            Register(so);
            Messages m = Messages.Of(so.GetType());
            Messages.Call(so, m.Awake, null);
            Messages.Call(so, m.OnEnable, null);
        }

        // Awake (once) and OnEnable (if enabled) for a behaviour whose object is active.
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, Messages.Of(mb).Awake, null);
            }
            if (mb.enabledField && !mb.enableSent && !mb.destroyed && mb.go.activeInHierarchy)
            {
                SendEnable(mb);
            }
        }

        private static void SendEnable(MonoBehaviour mb)
        {
            mb.enableSent = true;
            Messages.Call(mb, Messages.Of(mb).OnEnable, null);
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                pendingStart.Add(mb);
            }
        }

        private static void SendDisable(MonoBehaviour mb)
        {
            mb.enableSent = false;
            Messages.Call(mb, Messages.Of(mb).OnDisable, null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && !mb.destroyed && mb.go != null && mb.go.activeInHierarchy)
            {
                if (mb.enabledField)
                {
                    Wake(mb);
                }
                else if (mb.enableSent)
                {
                    SendDisable(mb);
                }
            }
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (now && !wasActive)
            {
                ActivateTree(g);
            }
            else if (!now && wasActive)
            {
                DeactivateTree(g);
            }
        }

        // Awake/OnEnable on an object that became active and on its active children, parents first.
        internal static void ActivateTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in g.transformField.children.ToArray())
            {
                if (child.go.activeSelfField && !child.go.destroyed)
                {
                    ActivateTree(child.go);
                }
            }
        }

        private static void DeactivateTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Scheduler.StopAll(mb);
                    if (mb.enableSent)
                    {
                        SendDisable(mb);
                    }
                }
            }
            foreach (Transform child in g.transformField.children.ToArray())
            {
                if (child.go.activeSelfField)
                {
                    DeactivateTree(child.go);
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.IsNull(obj))
            {
                pendingDestroy.Add((obj, t > 0f ? Time.now + t : double.NegativeInfinity));
            }
        }

        // Runs the Destroy calls that are due (also those made by OnDestroy on the way).
        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var due = new List<Object>();
                var rest = new List<(Object, double)>();
                foreach ((Object obj, double at) p in pendingDestroy)
                {
                    if (p.at <= Time.now)
                    {
                        due.Add(p.obj);
                    }
                    else
                    {
                        rest.Add(p);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                pendingDestroy = rest;
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o))
            {
                return;
            }
            dirty = true;
            switch (o)
            {
                case GameObject g:
                    DestroyGameObject(g);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    o.destroyed = true;
                    Messages m = Messages.Of(so.GetType());
                    Messages.Call(so, m.OnDisable, null);
                    Messages.Call(so, m.OnDestroy, null);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject g)
        {
            if (g.dying)
            {
                return;
            }
            if (g.activeInHierarchy)
            {
                DeactivateTree(g);
            }
            var tree = new List<GameObject>();
            CollectTree(g, tree);
            foreach (GameObject x in tree)
            {
                x.dying = true;
            }
            foreach (GameObject x in tree)
            {
                foreach (Component c in x.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Scheduler.StopAll(mb);
                        Scheduler.CancelInvoke(mb);
                        if (mb.awoken)
                        {
                            Messages.Call(mb, Messages.Of(mb).OnDestroy, null);
                        }
                    }
                }
            }
            foreach (GameObject x in tree)
            {
                x.destroyed = true;
                foreach (Component c in x.components)
                {
                    c.destroyed = true;
                }
            }
            g.transformField.parentField?.children.Remove(g.transformField);
        }

        private static void CollectTree(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform c in g.transformField.children)
            {
                CollectTree(c.go, into);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enableSent)
                {
                    SendDisable(mb);
                }
                Scheduler.StopAll(mb);
                Scheduler.CancelInvoke(mb);
                if (mb.awoken)
                {
                    Messages.Call(mb, Messages.Of(mb).OnDestroy, null);
                }
            }
            c.go.components.Remove(c);
            c.destroyed = true;
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.isActiveAndEnabled)
                    {
                        continue;
                    }
                    mb.started = true;
                    if (Messages.Call(mb, Messages.Of(mb).Start, null) is IEnumerator routine)
                    {
                        Scheduler.Start(mb, routine);
                    }
                }
            }
        }

        private static void CallAll(Func<Messages, MethodInfo> pick)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.started || mb.destroyed)
                {
                    continue;
                }
                MethodInfo m = pick(Messages.Of(mb));
                if (m != null && mb.enabledField && mb.go.activeInHierarchy)
                {
                    Messages.Call(mb, m, null);
                }
            }
        }

        private static readonly Func<Messages, MethodInfo> fixedUpdate = m => m.FixedUpdate;
        private static readonly Func<Messages, MethodInfo> update = m => m.Update;
        private static readonly Func<Messages, MethodInfo> lateUpdate = m => m.LateUpdate;
        private static readonly Func<Messages, MethodInfo> onGUI = m => m.OnGUI;

        // One frame in Unity's order (see EngineHost.Step).
        internal static void RunFrame(float frameTime)
        {
            FlushDestroys();
            SceneManagement.SceneManager.ProcessLoads();
            Time.BeginFrame(frameTime);
            EngineHooks.RaiseFrameStart();
            LowLevel.PlayerLoop.RunPhase(0);
            LowLevel.PlayerLoop.RunPhase(1);
            RunStarts();
            while (Time.NextFixedStep())
            {
                RunStarts();
                LowLevel.PlayerLoop.RunPhase(2);
                CallAll(fixedUpdate);
                EngineHooks.RaiseAfterFixedUpdate(Time.fixedDeltaTime);
                Time.EndFixedStep();
            }
            RunStarts();
            LowLevel.PlayerLoop.RunPhase(3);
            CallAll(update);
            Scheduler.Tick();
            LowLevel.PlayerLoop.RunPhase(4);
            CallAll(lateUpdate);
            LowLevel.PlayerLoop.RunPhase(5);
            // Here OnGUI runs once a frame; Unity calls it once per GUI event, often several times
            // a frame.
            CallAll(onGUI);
            LowLevel.PlayerLoop.RunPhase(6);
            FlushDestroys();
            Compact();
            EngineHooks.RaiseFrameEnd();
        }

        private static void Compact()
        {
            if (!dirty)
            {
                return;
            }
            dirty = false;
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            foreach (List<Object> l in byType.Values)
            {
                l.RemoveAll(o => o.destroyed);
            }
        }

        // Drops every object without messages (host reset).
        internal static void Clear()
        {
            foreach (GameObject g in gameObjects)
            {
                g.destroyed = true;
            }
            foreach (List<Object> l in byType.Values)
            {
                foreach (Object o in l)
                {
                    o.destroyed = true;
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            byType.Clear();
            listsFor.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            dirty = false;
        }
    }
}
