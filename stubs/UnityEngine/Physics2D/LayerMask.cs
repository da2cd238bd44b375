// Stand-in for Unity's UnityEngine.LayerMask (a bit mask of layers, and the layer names: Unity's built-in
// ones, then the project's names given the free indices from 6 in the order they are first asked for).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        int mask;

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask m) => m.mask;

        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int i = names.IndexOf(layerName);
            if (i < 0 && names.Count < 32)
            {
                i = names.Count;
                names.Add(layerName);
            }
            return i;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames)
            {
                int i = NameToLayer(n);
                if (i >= 0)
                {
                    m |= 1 << i;
                }
            }
            return m;
        }
    }
}
