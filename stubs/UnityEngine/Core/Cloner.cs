// Stand-in for Unity's Instantiate: copies a GameObject hierarchy (or a ScriptableObject/asset) as its serializer would.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, (Vector3 position, Quaternion rotation)? pose)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            switch (original)
            {
                case GameObject g:
                    return CloneGameObject(g, parent, pose, map);
                case Component c:
                    CloneGameObject(c.gameObject, parent, pose, map);
                    return map[c];
            }
            Type t = original.GetType();
            var copy = (Object)(t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t));
            map[original] = copy;
            SerializedData.CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            if (copy is ScriptableObject so)
            {
                EngineCore.AddScriptableObject(so);
            }
            return copy;
        }

        private static GameObject CloneGameObject(GameObject g, Transform parent, (Vector3 position, Quaternion rotation)? pose, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            GameObject root = Shell(g, map, pairs);
            foreach ((Component src, Component dst) in pairs)
            {
                SerializedData.CopyFields(src, dst, map);
                if (src is Behaviour b)
                {
                    ((Behaviour)dst).enabledField = b.enabledField;
                }
            }
            root.name = g.name + "(Clone)";
            Transform rt = root.transform;
            if (parent != null)
            {
                rt.Attach(parent);
            }
            if (pose.HasValue)
            {
                rt.position = pose.Value.position;
                rt.rotation = pose.Value.rotation;
            }
            else if (parent == null)
            {
                rt.position = g.transform.position;
                rt.rotation = g.transform.rotation;
            }
            root.scene = SceneManagement.SceneManager.SceneForNewObjects;
            if (root.activeInHierarchy)
            {
                EngineCore.ActivateTree(root);
            }
            return root;
        }

        // A copy of g and its children with empty components of the same types (no scene yet, so nothing wakes).
        private static GameObject Shell(GameObject g, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform st = g.transform;
            var n = new GameObject(g.name, st.GetType(), false)
            {
                activeSelfField = g.activeSelfField,
                layer = g.layer,
                tag = g.tag,
                hideFlags = g.hideFlags
            };
            Transform nt = n.transform;
            nt.localPositionField = st.localPositionField;
            nt.localRotationField = st.localRotationField;
            nt.localScaleField = st.localScaleField;
            map[g] = n;
            map[st] = nt;
            pairs.Add((st, nt));
            foreach (Component c in g.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = n;
                n.components.Add(d);
                EngineCore.AddComponent(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in st.children)
            {
                Shell(child.go, map, pairs).transform.Attach(nt);
            }
            return n;
        }
    }
}
