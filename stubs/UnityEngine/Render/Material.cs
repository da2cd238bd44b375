// Stand-in for Unity's Material, MaterialPropertyBlock and Shader: property ids are stable ints; values change nothing (global floats are kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            values = new Dictionary<int, object>(source.values);
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get => GetTexture(Shader.PropertyToID("_MainTex"));
            set => values[Shader.PropertyToID("_MainTex")] = value;
        }

        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;

        public Texture GetTexture(int nameID) => values.TryGetValue(nameID, out object value) ? value as Texture : null;
    }

    /// <summary>
    /// Values set on the block are discarded, unlike Unity, where the block keeps them and they can
    /// be read back.
    /// </summary>
    public sealed class MaterialPropertyBlock
    {
        public void SetFloat(int nameID, float value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetTexture(int nameID, Texture value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }

        public void SetColor(int nameID, Color value)
        {
        }

        public void SetVector(int nameID, Vector4 value)
        {
        }

        public void SetVectorArray(int nameID, Vector4[] values)
        {
        }

        public void Clear()
        {
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                ids[name] = id = ids.Count + 1;
            }
            return id;
        }

        /// <summary>
        /// Any name yields a shader, created on first request and reused after; Unity returns null
        /// for a name with no shader in the build.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader) || shader == null)
            {
                shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }

        static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();

        public static void SetGlobalFloat(int nameID, float value)
        {
            globalFloats[nameID] = value;
        }

        public static float GetGlobalFloat(string name) => globalFloats.TryGetValue(PropertyToID(name), out float value) ? value : 0f;

        public static void SetGlobalColor(int nameID, Color value)
        {
        }

        public static void SetGlobalTexture(int nameID, Texture value)
        {
        }
    }
}
