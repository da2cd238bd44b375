// Stand-in for the render pipeline's volume framework (UnityEngine.Rendering): a profile holds components whose parameters are stored values.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile { get; set; }
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c is T found)
                {
                    component = found;
                    return true;
                }
            }
            component = null;
            return false;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeParameter<T>
    {
        public VolumeParameter(T value)
        {
            this.value = value;
        }

        public virtual T value { get; set; }
    }

    public class Vector4Parameter : VolumeParameter<Vector4>
    {
        public Vector4Parameter(Vector4 value, bool overrideState = false) : base(value)
        {
        }
    }

    public class MinFloatParameter : VolumeParameter<float>
    {
        /// <summary>
        /// min and overrideState are ignored here; Unity clamps the value to at least min and
        /// stores the override flag.
        /// </summary>
        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value)
        {
        }
    }
}
