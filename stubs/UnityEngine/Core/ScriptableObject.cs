// Stand-in for Unity's UnityEngine.ScriptableObject: data asset made in code, with Awake/OnEnable on creation.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            SerializedData.FillDefaults(so);
            EngineCore.AddScriptableObject(so);
            return so;
        }
    }
}
