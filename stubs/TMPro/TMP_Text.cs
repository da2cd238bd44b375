// Stand-in for TextMesh Pro's TMPro.TMP_Text (no real layout: one character per glyph of the text with rich-text tags removed).
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;
        [NonSerialized] private TMP_TextInfo m_textInfo;
        [NonSerialized] private string m_parsedText;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }

        [field: SerializeField] public TMP_SpriteAsset spriteAsset { get; set; }

        // No font: the preferred size counts the visible text at 10 x 20 units a character.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in (m_text ?? string.Empty).Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * 10f;
            }
        }

        public float preferredHeight => (m_text ?? string.Empty).Split('\n').Length * 20f;

        // Regenerated when the text has changed since the last mesh update.
        public TMP_TextInfo textInfo
        {
            get
            {
                // Rebuilt on read whenever the text has changed. TextMesh Pro's textInfo stays
                // stale until the mesh is regenerated or ForceMeshUpdate is called.
                if (m_textInfo == null || m_parsedText != m_text)
                {
                    ForceMeshUpdate();
                }
                return m_textInfo;
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public TMP_TextInfo GetTextInfo(string text)
        {
            this.text = text;
            ForceMeshUpdate();
            return m_textInfo;
        }

        // Rebuilds textInfo: vertexIndex 4*i, whitespace not visible, every vertex colour set from color.
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            // Both arguments are ignored, and the string is reparsed on every call.
            string source = m_text ?? string.Empty;
            StringBuilder chars = new StringBuilder(source.Length);
            for (int i = 0; i < source.Length; i++)
            {
                int close = source[i] == '<' ? source.IndexOf('>', i + 1) : -1;
                if (close > 0)
                {
                    i = close;
                    continue;
                }
                chars.Append(source[i]);
            }

            TMP_TextInfo info = m_textInfo ??= new TMP_TextInfo();
            int count = chars.Length;
            info.characterCount = count;
            info.characterInfo = new TMP_CharacterInfo[count];
            for (int i = 0; i < count; i++)
            {
                info.characterInfo[i].character = chars[i];
                info.characterInfo[i].isVisible = !char.IsWhiteSpace(chars[i]);
                info.characterInfo[i].vertexIndex = 4 * i;
            }
            Color32[] colors = new Color32[4 * count];
            Array.Fill(colors, (Color32)color);
            info.meshInfo = new TMP_MeshInfo[] { new TMP_MeshInfo { colors32 = colors } };
            m_parsedText = m_text;
        }

        /// <summary>
        /// Does nothing here, while TextMesh Pro pushes the changed vertex data, such as colors32,
        /// to the mesh.
        /// </summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
        }
    }
}
