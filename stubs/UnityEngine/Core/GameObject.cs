// Stand-in for Unity's UnityEngine.GameObject: components, activation, tags and layers, lookup by name and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>(2);
        internal Transform transformField;
        internal bool activeSelfField = true;
        internal bool dying;
        internal SceneData scene;
        private string tagField = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, FindTransformType(components), false)
        {
            scene = SceneManagement.SceneManager.SceneForNewObjects;
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (!typeof(Transform).IsAssignableFrom(t))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        // A bare object with its Transform and no scene (not active in the hierarchy until placed).
        internal GameObject(string name, Type transformType, bool unused)
        {
            this.name = name;
            transformField = (Transform)Activator.CreateInstance(transformType ?? typeof(Transform), true);
            transformField.go = this;
            components.Add(transformField);
            EngineCore.AddGameObject(this);
            EngineCore.AddComponent(transformField);
        }

        private static Type FindTransformType(Type[] types)
        {
            if (types != null)
            {
                foreach (Type t in types)
                {
                    if (typeof(Transform).IsAssignableFrom(t))
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public Transform transform => transformField;

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object gives false here; Unity throws MissingReferenceException when
                // a destroyed GameObject is used.
                if (destroyed)
                {
                    return false;
                }
                Transform t = transformField;
                while (true)
                {
                    if (!t.go.activeSelfField)
                    {
                        return false;
                    }
                    if (t.parentField == null)
                    {
                        return t.go.scene != null && !t.go.scene.isAsset;
                    }
                    t = t.parentField;
                }
            }
        }

        /// <summary>
        /// Any int is stored here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return tagField; }
            // Any string is accepted here; Unity throws if the tag is not defined in the Tag
            // Manager.
            set { tagField = value; }
        }

        public bool CompareTag(string tag) => tagField == tag;

        public void SetActive(bool value)
        {
            // Setting a destroyed object is ignored here; Unity throws MissingReferenceException.
            if (activeSelfField == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfField = value;
            EngineCore.ActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (type.IsInstanceOfType(components[i]))
                {
                    return components[i];
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            return FindInChildren<T>(this, includeInactive);
        }

        private static T FindInChildren<T>(GameObject g, bool includeInactive)
        {
            T found = g.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in g.transformField.children)
            {
                if (includeInactive || child.go.activeSelfField)
                {
                    found = FindInChildren<T>(child.go, includeInactive);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            if (includeInactive || activeInHierarchy)
            {
                CollectInChildren(this, includeInactive, result);
            }
        }

        private static void CollectInChildren<T>(GameObject g, bool includeInactive, List<T> result)
        {
            foreach (Component c in g.components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            foreach (Transform child in g.transformField.children)
            {
                if (includeInactive || child.go.activeSelfField)
                {
                    CollectInChildren(child.go, includeInactive, result);
                }
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transformField; t != null; t = t.parentField)
            {
                if (includeInactive || t.go.activeInHierarchy)
                {
                    T found = t.go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => EngineCore.AddComponentTo(this, componentType);

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject g in EngineCore.gameObjects)
            {
                if (!g.destroyed && g.name == path[path.Length - 1] && g.activeInHierarchy && MatchesPath(g, path, fromRoot))
                {
                    return g;
                }
            }
            return null;
        }

        private static bool MatchesPath(GameObject g, string[] path, bool fromRoot)
        {
            Transform t = g.transformField;
            int i = path.Length - 1;
            for (; i > (fromRoot ? 1 : 0); i--)
            {
                t = t.parentField;
                if (t == null || t.go.name != path[i - 1])
                {
                    return false;
                }
            }
            return !fromRoot || t.parentField == null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in EngineCore.gameObjects)
            {
                // An unknown tag gives null here; Unity throws a UnityException when the tag is
                // not defined.
                if (!g.destroyed && g.tagField == tag && g.activeInHierarchy)
                {
                    return g;
                }
            }
            return null;
        }
    }
}
