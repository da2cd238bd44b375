/*
 * Keeps the invert-scroll toggle in sync with GameConfig. Enabling the panel loads the stored
 * value into the toggle, and a change writes the value to the static field, to GameConfig, and to
 * the config file.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class ControlsSettings : MonoBehaviour
    {
        [SerializeField] private Toggle invertScrollToggle;
        public static bool invertScroll;

        private void OnEnable()
        {
            invertScrollToggle.isOn = GameConfig.InvertedHotbarScrolling;
        }

        public void SetInvertScroll(Toggle invScrollToggle)
        {
            invertScroll = invScrollToggle.isOn;
            GameConfig.InvertedHotbarScrolling = invertScroll;
            GameConfig.SaveConfigFile();
        }
    }
}
