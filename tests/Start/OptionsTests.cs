// J2: the options panels (MainMenuUI: audio, video, controls) apply and save settings; GameSettings' PlayerPrefs; the next start reads them back.
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Changes options through the built options window. It checks each change in GameConfig, on
    /// the engine and in config.toml, and then checks them again after a restart in the same data
    /// folder.
    /// </summary>
    public class OptionsTests : StartTest
    {
        /// <summary>
        /// Finds a control by its slash path below the content panel. Transform.Find returns null
        /// for a wrong path, so GetComponent would then throw.
        /// </summary>
        T Control<T>(string path) where T : Component => Menu.OptionsWindow.transform.Find("Menu Content Panel/" + path).GetComponent<T>();

        [Fact]
        public void ChangedOptionsAreAppliedSavedAndReadAtNextStart()
        {
            Defines = MakeDefines();
            BeforeStart = UseMainMenuScene;
            StartProgram();

            // Audio: dragging the master slider sets the volume, letting go saves it.
            Menu.OptionsWindow.OpenMenu("audio");
            EngineHost.Step();
            var master = Control<Slider>("Audio Menu/top panel/Master Volume Slider");
            // The slider starts at 1 because ResetGameStatics sets MasterVolume to 1 and the base
            // constructor deletes any config file.
            Assert.Equal(1f, master.value);
            // Setting value fires the slider's change event, which updates GameConfig and the
            // mixer at once. The mixer holds decibels, so the expected value is passed through
            // LinearToDecibel.
            master.value = 0.3f;
            EngineHost.Step();
            Assert.Equal(0.3f, GameConfig.MasterVolume);
            Game.AudioMixer.GetFloat("MasterVolume", out float db);
            Assert.Equal(MathUtil.LinearToDecibel(0.3f), db);
            // The config file is written only on pointer release, so before this line the file
            // would not yet contain the new master volume.
            HostInput.PointerUp(master.gameObject);
            Assert.Contains("Master = 0.3", ConfigText);

            // Video: changes wait for Apply and its confirmation.
            Menu.OptionsWindow.OpenMenu("video");
            EngineHost.Step();
            // The fps slider is an index into MenuFPSSlider's list {30, 60, 144, 240}, so value 1
            // picks 60.
            Control<Slider>("Video Menu/Viewport/Content/fps cap slider").value = 1;
            HostInput.PointerClick(Control<Toggle>("Video Menu/Viewport/Content/Full Screen Checkbox").gameObject);
            HostInput.PointerClick(Control<Toggle>("Video Menu/Viewport/Content/VSync toggle").gameObject);
            HostInput.PointerClick(Control<Toggle>("Video Menu/Viewport/Content/UI Options/AutoScale").gameObject);
            Control<Slider>("Video Menu/Viewport/Content/UI Options/UI Scale").value = 2;
            // Nothing is committed before Apply: FPS_Limit still holds its default of 144.
            Assert.Equal(144, GameConfig.FPS_Limit);
            var apply = Menu.OptionsWindow.transform.Find("Apply Button").GetComponent<Button>();
            Assert.True(apply.gameObject.activeInHierarchy && apply.interactable);
            HostInput.PointerClick(apply.gameObject);
            // Apply puts the new frame rate on the engine right away, before the confirmation box
            // appears, and Yes then commits it.
            Assert.Equal(60, Application.targetFrameRate);
            EngineHost.Step(30);
            Assert.Equal("Apply Changes?", Menu.Box.labelTitle.text);
            HostInput.PointerClick(Menu.Box.buttonYes.gameObject);
            EngineHost.Step();
            // Each clicked toggle flips its default: fullscreen goes from true to false, vsync
            // from false to true and auto scale from true to false. UI_Scale takes the slider's 2.
            Assert.Equal((60, false, true, 2, false), (GameConfig.FPS_Limit, GameConfig.Fullscreen, GameConfig.VSyncEnabled, GameConfig.UI_Scale, GameConfig.UI_AutoScaleEnabled));
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.False(Screen.fullScreen);
            Assert.Equal(2f, Menu.Scaler.scaleFactor);
            Assert.Contains("FPS_Limit = 60", ConfigText);
            Assert.Contains("Fullscreen = false", ConfigText);

            // Controls: the hotbar scroll direction.
            Menu.OptionsWindow.OpenMenu("controls");
            EngineHost.Step();
            HostInput.PointerClick(Control<Toggle>("Controls Menu/Viewport/Content/Invert Scroll").gameObject);
            // The default is true, so one click turns it off, and controls are saved at once
            // without Apply.
            Assert.False(GameConfig.InvertedHotbarScrolling);
            Assert.Contains("HotbarScrollDirection = false", ConfigText);

            // GameSettings keeps its values in PlayerPrefs, written when the game quits.
            GameSettings.SetUiScale(1.5f);
            GameSettings.SetVolumeMusic(0.4f);
            EngineHost.Step();
            // The factor read 2 before these calls and reads 2.5 after one step, so GameSettings'
            // UI scale takes part in the canvas factor next to GameConfig's UI_Scale.
            Assert.Equal(2.5f, Menu.Scaler.scaleFactor);
            Menu.Menu.ExitGame();

            // Restart resets the engine and the statics but keeps the data folder. Every value
            // checked below must therefore come back from config.toml or PlayerPrefs.
            Restart();

            Assert.Equal((0.3f, 60, false, true, 2, false, false), (GameConfig.MasterVolume, GameConfig.FPS_Limit, GameConfig.Fullscreen, GameConfig.VSyncEnabled,
                GameConfig.UI_Scale, GameConfig.UI_AutoScaleEnabled, GameConfig.InvertedHotbarScrolling));
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Equal((1.5f, 0.4f), (GameSettings.UiScale, GameSettings.VolumeMusic));
            EngineHost.Step();
            Assert.Equal(2.5f, Menu.Scaler.scaleFactor);
            Menu.OptionsWindow.OpenMenu("audio");
            EngineHost.Step();
            Assert.Equal(0.3f, Control<Slider>("Audio Menu/top panel/Master Volume Slider").value);
            Menu.OptionsWindow.OpenMenu("video");
            EngineHost.Step();
            Assert.False(Control<Toggle>("Video Menu/Viewport/Content/Full Screen Checkbox").isOn);
            // The slider shows index 1 again, the index of the saved limit of 60.
            Assert.Equal(1f, Control<Slider>("Video Menu/Viewport/Content/fps cap slider").value);
        }

        /// <summary>
        /// Declining the video confirmation must undo the frame rate that Apply already set, both
        /// on the engine and in the saved config.
        /// </summary>
        [Fact]
        public void DecliningAppliedVideoChangesRevertsThem()
        {
            Defines = MakeDefines();
            BeforeStart = UseMainMenuScene;
            StartProgram();
            Menu.OptionsWindow.OpenMenu("video");
            EngineHost.Step();
            // Index 0 picks 30 from the fps list.
            Control<Slider>("Video Menu/Viewport/Content/fps cap slider").value = 0;
            HostInput.PointerClick(Menu.OptionsWindow.transform.Find("Apply Button").gameObject);
            Assert.Equal(30, Application.targetFrameRate);
            EngineHost.Step(30);
            HostInput.PointerClick(Menu.Box.buttonNo.gameObject);

            // After No, the engine, GameConfig and config.toml all hold the earlier limit of 144
            // again.
            Assert.Equal(144, Application.targetFrameRate);
            Assert.Equal(144, GameConfig.FPS_Limit);
            Assert.Contains("FPS_Limit = 144", ConfigText);
        }
    }
}
