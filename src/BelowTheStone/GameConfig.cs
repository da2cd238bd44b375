/*
 * Keeps the game's settings in static fields and stores them as a TOML file in the persistent data
 * folder. InitTomlTableWithDefaults must run before LoadConfigFile or SaveConfigFile, because both
 * read the tables it builds. Loading parses the file, fills missing keys from the defaults and
 * copies the values into the fields. It then writes the merged result back and applies the video
 * settings. Saving copies the fields into CurrentToml and rewrites the whole file. Volumes reach
 * the audio mixer only through RelayConfigValuesToRespectivePlaces.
 */
using System.IO;
using Tommy;
using UnityEngine;
using Application = UnityEngine.Application;
using FullScreenMode = UnityEngine.FullScreenMode;
using Screen = UnityEngine.Screen;

namespace BelowTheStone
{
    public class GameConfig
    {
        public static readonly string ConfigFolderPath = Path.Combine(Application.persistentDataPath, "configs");
        public static readonly string ConfigFilePath = Path.Combine(ConfigFolderPath, "config.toml");

        /// <summary>
        /// DefaultToml supplies missing keys when a file is loaded, and CurrentToml is the table
        /// written on every save; both stay null until InitTomlTableWithDefaults runs.
        /// </summary>
        static Tommy.TomlTable DefaultToml;
        static Tommy.TomlTable CurrentToml;

        /// <summary>
        /// These initializers become the defaults, because the default tables are built from
        /// whatever the fields hold at that moment.
        /// </summary>
        public static float MasterVolume = 1;
        public static float MusicVolume = 0.5f;
        public static float UIVolume = 1;
        public static float EffectsVolume = 1;
        public static float AmbientVolume = 1;

        public static bool Fullscreen = true;
        public static bool VSyncEnabled = false;
        public static int FPS_Limit = 144;
        public static int UI_Scale = 3;
        public static bool UI_AutoScaleEnabled = true;

        public static bool InvertedHotbarScrolling = true;

        /// <summary>
        /// Reads the current field values rather than constants, so a call made after loading would
        /// capture the loaded values as defaults.
        /// </summary>
        public static TomlTable CreateDefaultTomlTable()
        {
            TomlTable toml = new TomlTable();
            toml["Volume"] = new TomlTable
            {
                ["Master"] = MasterVolume,
                ["Music"] = MusicVolume,
                ["UI"] = UIVolume,
                ["Effects"] = EffectsVolume,
                ["Ambient"] = AmbientVolume,
            };
            toml["Video"] = new TomlTable
            {
                ["Fullscreen"] = Fullscreen,
                ["VSyncEnabled"] = VSyncEnabled,
                ["FPS_Limit"] = FPS_Limit,
                ["UI_Scale"] =  UI_Scale,
                ["UI_AutoScaleEnabled"] =  UI_AutoScaleEnabled,
            };
            toml["Control"] = new TomlTable
            {
                ["HotbarScrollDirection"] = InvertedHotbarScrolling,
            };
            return toml;
        }

        /// <summary>
        /// Builds two separate tables so that the Set calls made while saving change CurrentToml
        /// and never DefaultToml. A second call logs an error but still rebuilds both tables.
        /// </summary>
        public static TomlTable InitTomlTableWithDefaults()
        {
            if (DefaultToml != null) { Debug.LogError("We should not be calling this function twice"); }

            DefaultToml = CreateDefaultTomlTable();
            CurrentToml = CreateDefaultTomlTable();
            return DefaultToml;
        }
        public static void LoadConfigFile()
        {
            Directory.CreateDirectory(ConfigFolderPath);
           
            // With no file yet, the current field values are written first so that the parse below
            // always has a file to read.
            if (!File.Exists(ConfigFilePath))
            {
                SaveConfigFile();
            }

            using (StreamReader reader = File.OpenText(ConfigFilePath))
            {
                var toml = TOML.Parse(reader);

                //Fills any missing bits with the toml that has defaults
                TomlExtention.FillEmptyNodesWithOtherTable(toml, DefaultToml);

                {
                    // AsTable yields null when "Volume" isn't a table, and the check then leaves
                    // the fields as they were.
                    var node = toml["Volume"].AsTable;
                    if(node != null)
                    {
                        // AsNumber accepts integers as well as floats, so "Master = 1" loads as
                        // 1f; any other value type gives 0.
                        MasterVolume = node["Master"].AsNumber();
                        MusicVolume = node["Music"].AsNumber();
                        UIVolume = node["UI"].AsNumber();
                        EffectsVolume = node["Effects"].AsNumber();
                        AmbientVolume = node["Ambient"].AsNumber();
                    }
                }

                {
                    var node = toml["Video"].AsTable;
                    if(node != null)
                    {
                        Fullscreen = node["Fullscreen"].AsBoolean;
                        VSyncEnabled = node["VSyncEnabled"].AsBoolean;
                        // TOML integers come back as 64-bit values and are cast down to int.
                        FPS_Limit = (int)node["FPS_Limit"].AsInteger;
                        UI_Scale = (int)node["UI_Scale"].AsInteger;
                        UI_AutoScaleEnabled = node["UI_AutoScaleEnabled"].AsBoolean;
                    }
                }
                {
                    var node = toml["Control"].AsTable;
                    if(node != null)
                    {
                        InvertedHotbarScrolling = node["HotbarScrollDirection"].AsBoolean;
                    }
                }
            }

            // Saving copies the fields into CurrentToml, so keys filled from the defaults get
            // written out. Keys in the file that the defaults lack are dropped, because Set only
            // replaces existing keys.
            SaveConfigFile();

            // Only the video settings are applied here; audio volumes are not sent to the mixer.
            UpdateSettings();
        }

        public static void SaveConfigFile()
        {
            Directory.CreateDirectory(ConfigFolderPath);

            {
                // CurrentToml was built from the defaults, so every key set here already exists; a
                // missing key would only log an error through Set.
                var node = CurrentToml["Volume"].AsTable;
                node.Set("Master", MasterVolume);
                node.Set("Music", MusicVolume);
                node.Set("UI", UIVolume);
                node.Set("Effects", EffectsVolume);
                node.Set("Ambient", AmbientVolume);
            }
            {
                var node = CurrentToml["Video"].AsTable;
                node.Set("Fullscreen", Fullscreen);
                node.Set("VSyncEnabled", VSyncEnabled);
                node.Set("FPS_Limit", FPS_Limit);
                node.Set("UI_Scale", UI_Scale);
                node.Set("UI_AutoScaleEnabled", UI_AutoScaleEnabled);
            }
            {
                var node = CurrentToml["Control"].AsTable;
                node.Set("HotbarScrollDirection", InvertedHotbarScrolling);
            }

            // File.CreateText truncates any existing file, so the whole table is rewritten each
            // time.
            using (StreamWriter writer = File.CreateText(ConfigFilePath))
            {
                CurrentToml.WriteTo(writer);
                writer.Flush();
            }
        }
        static void UpdateSettings()
        {
            UpdateVideo();
        }

        /// <summary>
        /// Copies the values held in VideoSettings into the stored fields, applies them, and then
        /// persists them.
        /// </summary>
        public static void SetVideoValues()
        {
            FPS_Limit = VideoSettings.FPS_Limit;
            VSyncEnabled = VideoSettings.VSyncEnabled;
            Fullscreen = VideoSettings.Fullscreen;
            UI_Scale = VideoSettings.UI_Scale;
            UI_AutoScaleEnabled = VideoSettings.UI_AutoScaleEnabled;

            UpdateVideo();
            SaveConfigFile();
        }

        /// <summary>
        /// When useTemporaryValues is true, the values come from VideoSettings and the stored
        /// fields are left untouched; otherwise the stored fields are used.
        /// </summary>
        public static void UpdateVideo(bool useTemporaryValues = false)
        {
            // Every call first switches to borderless full-screen-window mode before either branch
            // adjusts the screen.
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;

            if (useTemporaryValues)
            {
                Application.targetFrameRate = VideoSettings.FPS_Limit;
                QualitySettings.vSyncCount = (VideoSettings.VSyncEnabled) ? 1 : 0;

                if (VideoSettings.Fullscreen)
                {
                    // Fullscreen keeps the monitor's current resolution, and windowed mode only
                    // clears the fullscreen flag.
                    Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                }
                else
                {
                    Screen.fullScreen = false;
                }

                CanvasScaleController.EnableUIAutoScale = VideoSettings.UI_AutoScaleEnabled;
                CanvasScaleController.ManualUIScale = VideoSettings.UI_Scale;
            }
            else
            {
                Application.targetFrameRate = FPS_Limit;
                QualitySettings.vSyncCount = (VSyncEnabled) ? 1 : 0;

                if (Fullscreen)
                {
                    Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                }
                else
                {
                    Screen.fullScreen = false;
                }
                CanvasScaleController.EnableUIAutoScale = UI_AutoScaleEnabled;
                CanvasScaleController.ManualUIScale = UI_Scale;
            }
        }

        public static void RelayConfigValuesToRespectivePlaces()
        {
            // Music is scaled by 0.9 and ambient by 1.1 before the decibel conversion, so a
            // MusicVolume of 0.5 goes in as 0.45.
            Game.AudioMixer.SetFloat("MasterVolume", MathUtil.LinearToDecibel(MasterVolume));
            Game.AudioMixer.SetFloat("MusicVolume", MathUtil.LinearToDecibel(MusicVolume * 0.9f));
            Game.AudioMixer.SetFloat("EffectsVolume", MathUtil.LinearToDecibel(EffectsVolume));
            Game.AudioMixer.SetFloat("UIVolume", MathUtil.LinearToDecibel(UIVolume));
            Game.AudioMixer.SetFloat("AmbientVolume", MathUtil.LinearToDecibel(AmbientVolume * 1.1f));
        }
    }
}
