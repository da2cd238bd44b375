// Stand-in for TextMesh Pro's TMPro.TMP_Dropdown (the option list; no popup).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Holds only the option list; TextMesh Pro's dropdown also has a selected value, caption and
    /// popup.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                m_Options.Add(new OptionData(option));
            }
        }
    }
}
