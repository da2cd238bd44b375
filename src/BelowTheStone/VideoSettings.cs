/*
 * Holds pending video settings in static fields while the video panel is open and drives the
 * shared apply button. OnEnable copies GameConfig values into the statics and the controls, with
 * initialized false so callbacks those assignments fire cannot engage the button. After that, the
 * first change through any setter engages it: clicking calls GameConfig.UpdateVideo(true), then
 * asks for confirmation. Accepting commits with GameConfig.SetVideoValues, while cancelling calls
 * UpdateVideo(false). Disabling the panel disengages the button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone.UI;
using TMPro;

namespace BelowTheStone
{
    public class VideoSettings : MonoBehaviour
    {
        [SerializeField] private GameObject applyButton;
        [SerializeField] private TMP_Dropdown resDropdown;
        [SerializeField] private TMP_Dropdown displayModeDropdown;

        //Display Settings
        [SerializeField] private Toggle fullScreenToggle;
        [SerializeField] private BelowTheStone_Slider fpsSlider;
        [SerializeField] private Toggle vSyncToggle;

        [SerializeField] private BelowTheStone_Slider uiScaleSlider;
        [SerializeField] private Toggle autoUIScale;

        /// <summary>
        /// False while OnEnable loads the controls, so SettingChanged ignores changes made by that
        /// load.
        /// </summary>
        private static bool initialized = false;
        /// <summary>
        /// True from the first change until the change is accepted or the panel reopens; it keeps
        /// the button from being engaged again on every change.
        /// </summary>
        private static bool isSettingChanged = false;
        public static bool Fullscreen;
        public static bool VSyncEnabled;
        public static int FPS_Limit;
        public static int UI_Scale;
        public static bool UI_AutoScaleEnabled;
        private static int resIndex;
        private static int displayIndex;

        private void Awake()
        {
        }

        private void OnEnable()
        {
            isSettingChanged = false;
            initialized = false;

            Fullscreen = GameConfig.Fullscreen;
            VSyncEnabled = GameConfig.VSyncEnabled;
            FPS_Limit = GameConfig.FPS_Limit;
            UI_Scale = GameConfig.UI_Scale;
            UI_AutoScaleEnabled = GameConfig.UI_AutoScaleEnabled;

            List<int> availableFPS = fpsSlider.GetComponent<MenuFPSSlider>().fpsValues;
            // Finds the slider position whose cap equals the stored limit; if the limit is not in
            // the list, the slider keeps its current position.
            for(int i = 0; i < availableFPS.Count; i++)
            {
                if(availableFPS[i] == GameConfig.FPS_Limit)
                {
                    fpsSlider.value = i;
                    break;
                }
            }

            fullScreenToggle.isOn = GameConfig.Fullscreen;
            vSyncToggle.isOn = GameConfig.VSyncEnabled;
            uiScaleSlider.value = GameConfig.UI_Scale;
            autoUIScale.isOn = GameConfig.UI_AutoScaleEnabled;

            initialized = true;
        }

        private void OnDisable()
        {
            MainMenuUI.Current.DisengageApplyButton();
        }

        private void Update()
        {
        }

        public void SetFPSLimit(int fps)
        {
            FPS_Limit = fps;
            SettingChanged();
        }

        public void SetFullscreenEnabled()
        {
            Fullscreen = fullScreenToggle.isOn;
            SettingChanged();
        }

        public void SetVSync(Toggle VsyncToggle)
        {
            VSyncEnabled = VsyncToggle.isOn;
            SettingChanged();
        }

        public void SetUIScale(BelowTheStone_Slider BtsSlider)
        {
            UI_Scale = (int)BtsSlider.value;
            SettingChanged();
        }

        public void SetUIAutoScaleEnabled()
        {
            UI_AutoScaleEnabled = autoUIScale.isOn;
            SettingChanged();
        }


        private void SettingChanged()
        {
            // Only the first change after opening or accepting engages the button; later ones just
            // update the statics.
            if (isSettingChanged == false && initialized)
            {
                isSettingChanged = true;
                MainMenuUI.Current.EngageApplyButton(ApplyVideoSettings, HandleAudioSettingChangeConfirmation, HandleAudioSettingChangeCancelation);
            }
        }

        /// <summary>
        /// Resetting the flag here means the next change engages the button again.
        /// </summary>
        private static void HandleAudioSettingChangeConfirmation()
        {
            MainMenuUI.Current.DisengageApplyButton();
            isSettingChanged = false;
            GameConfig.SetVideoValues();
            Debug.Log("Settings Applied Successfully");
        }
        private static void HandleAudioSettingChangeCancelation()
        {
            GameConfig.UpdateVideo(false);
        }

        private static void ApplyVideoSettings()
        {
            GameConfig.UpdateVideo(true);
        }
    }
}
