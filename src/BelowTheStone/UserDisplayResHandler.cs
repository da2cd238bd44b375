/*
 * Fills a dropdown with the screen's resolutions, one entry per width×height listed in reverse
 * order, and maps a dropdown index back to a Resolution from the same reduced array.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;


namespace BelowTheStone
{
    public class UserDisplayResHandler : MonoBehaviour
    {
        /// <summary>
        /// Static so GetResolution can be called without an instance; it reflects the most recent
        /// Awake and SetResolutionDropDown.
        /// </summary>
        private static Resolution[] resolutions;
        private TMP_Dropdown ResDropdown;
        private List<string> resolutionStringList = new List<string>();


        private void Awake()
        {
            resolutions = Screen.resolutions;
            ResDropdown = GetComponent<TMP_Dropdown>();
            ResDropdown.ClearOptions();
        }
        private void Start()
        {
            SetResolutionDropDown();
        }
        public void SetResolutionDropDown()
        {
            // Grouping by the "WxH" text keeps only the last entry in each group; two 1920x1080
            // modes with different refresh rates become the later one.
            resolutions = resolutions.GroupBy(r => r.width.ToString() + "x" + r.height.ToString()).Select(g => g.Last()).ToArray();
            foreach (Resolution element in resolutions)
            {
                resolutionStringList.Add(element.width.ToString() + "x" + element.height.ToString());
            }

            List<string> distinctList = resolutionStringList.Distinct().ToList();
            // Reversed so the last resolution in the array becomes the first option, which
            // GetResolution undoes.
            distinctList.Reverse();
            ResDropdown.AddOptions(distinctList);
        }

        /// <summary>
        /// Reverses the index to match the dropdown; with 5 resolutions, index 0 returns
        /// resolutions[4].
        /// </summary>
        public static Resolution GetResolution(int index)
        {
            return resolutions[(resolutions.Length - 1) - index];
        }
    }
}
