// Stand-in for Unity's UnityEngine.Component: a part of a GameObject, with the GetComponent family and SendMessageUpwards.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);

        /// <summary>
        /// With no SendMessageOptions parameter here, a missing receiver always logs an error;
        /// Unity lets DontRequireReceiver silence it.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    received |= Messages.Send(t.gameObject, methodName, value, false);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
