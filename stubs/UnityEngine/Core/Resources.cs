// Stand-in for Unity's UnityEngine.Resources: reads the in-memory asset registry that the host fills.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly List<(string key, Object asset)> assets = new List<(string, Object)>();

        internal static Object Find(string key)
        {
            foreach ((string k, Object a) in assets)
            {
                if (k == key && !Object.IsNull(a))
                {
                    return a;
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            foreach ((string k, Object a) in assets)
            {
                if (k == path && a is T t && !Object.IsNull(a))
                {
                    return t;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach ((string k, Object a) in assets)
            {
                if ((path.Length == 0 || k == path || k.StartsWith(path.TrimEnd('/') + "/")) && a is T t && !Object.IsNull(a) && !found.Contains(t))
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>(LoadAll<T>(""));
            var seen = new HashSet<T>(found);
            foreach (T t in EngineCore.LiveComponents<T>())
            {
                if (seen.Add(t))
                {
                    found.Add(t);
                }
            }
            foreach (GameObject g in EngineCore.gameObjects)
            {
                if (!g.destroyed && g is T t && seen.Add(t))
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }
}
