/*
 * Binds a MenuSlider to a stored volume setting. The slider starts at the stored value, every
 * change is written back, releasing the pointer also saves the config file, and the label shows
 * the value as a percentage.
 */
using UnityEngine;

namespace BelowTheStone
{
    using BelowTheStone.UI;
    public class MenuVolumeSlider : MonoBehaviour
    {
        [SerializeField] private bool continuousUpdating = true;

        private MenuSlider menuSlider;
        private ConfigValueControllerUI configValue;

        private void Awake()
        {
            menuSlider = GetComponent<MenuSlider>();
            configValue = GetComponent<ConfigValueControllerUI>();

            menuSlider.RegisterLabelUpdatingFunction(UpdateLable);
            menuSlider.OnFinalSliderValueChange += HandleFinalVolumeChange;
        }

        private void Start()
        {
            menuSlider.Slider.onValueChanged.AddListener(HandleUpdateVolumeValue);
            // The listener is added before this assignment, so if the stored value differs from
            // the slider's current one, the write-back runs at startup too.
            menuSlider.Slider.value = configValue.GetValue<float>();
        }

        private void HandleUpdateVolumeValue(float volume)
        {
            configValue.SetValue(menuSlider.Slider.value);
        }

        private void HandleFinalVolumeChange(float volume)
        {
            HandleUpdateVolumeValue(volume);
            GameConfig.SaveConfigFile();
        }

        private string UpdateLable()
        {
            // The P1 format multiplies by 100 and keeps one decimal, so 0.755 shows as 75.5 %
            // (spacing follows the current culture).
            return $"{menuSlider.Slider.value:P1}"; //%
        }
    }
}
