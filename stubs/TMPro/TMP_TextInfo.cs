// Stand-in for TextMesh Pro's TMPro.TMP_TextInfo, TMP_CharacterInfo, TMP_MeshInfo and TMP_VertexDataUpdateFlags.
using System;
using UnityEngine;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    /// <summary>
    /// Keeps three of TextMesh Pro's many per-character fields.
    /// </summary>
    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int vertexIndex;
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    [Flags]
    public enum TMP_VertexDataUpdateFlags
    {
        Colors32 = 16
    }
}
