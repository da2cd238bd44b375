// Stand-in for Unity's UnityEngine.Object: names, ids, fake null, Destroy, Instantiate, DontDestroyOnLoad, FindObjectOfType.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = --nextId;
        private string objectName = "";
        internal bool destroyed;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : objectName; }
            set
            {
                if (this is Component c && c.go != null)
                {
                    c.go.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public int GetInstanceID() => instanceId;

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Here an object counts as null only when the reference is null or the object has been
        /// destroyed, whereas Unity also treats an object with no native counterpart, such as a
        /// MonoBehaviour made with new, as null.
        /// </summary>
        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj, float t = 0f) => EngineCore.Destroy(obj, t);

        public static void DestroyImmediate(Object obj) => EngineCore.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.KeepOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, (position, rotation));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, (position, rotation));

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in EngineCore.LiveComponents<T>())
            {
                if (o is Component c ? c.gameObject.activeInHierarchy : !(o is GameObject g) || g.activeInHierarchy)
                {
                    return (T)o;
                }
            }
            return null;
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }
}
