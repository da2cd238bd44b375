// J1: the program's start (BelowTheStoneMainLogic.AutoRun through host/Program.cs).
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BelowTheStone.NewDatabase;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Starts the program the way the host does and checks what a first start leaves behind:
    /// config.toml, folders, loaded profiles and databases, the main logic objects and the random
    /// seed. It also checks how a second start treats an edited config.
    /// </summary>
    public class StartProgramTests : StartTest
    {
        [Fact]
        public void StartWritesConfigMakesFoldersLoadsDatabasesAndSavedProfile()
        {
            // A profile saved by an earlier session, and a database asset in the build.
            Directory.CreateDirectory(Path.Combine(DataPath, "Profiles"));
            var saved = new PlayerProfile();
            saved.SetCharacterName("Brathum");
            saved.bankGold = 120;
            using (FileStream f = File.Create(Path.Combine(DataPath, "Profiles", "Profile2.dat")))
            {
                new BinaryFormatter().Serialize(f, saved);
            }
            // A minimal database holding one element, registered under "Databases/Main", where the
            // start is expected to find it.
            var ore = ScriptableObject.CreateInstance<DatabaseElement>();
            Set(ore, "category", "Item");
            Set(ore, "nameID", "copper_ore");
            var db = ScriptableObject.CreateInstance<SODatabase>();
            ((List<DatabaseElement>)Get(db, "masterList")).Add(ore);
            EngineHost.RegisterAsset("Databases/Main", db);

            StartProgram();

            string config = ConfigText;
            // Carriage returns are removed so the check holds whatever line ending the writer
            // uses.
            Assert.Contains("[Volume]\nMaster = 1\nMusic = 0.5", config.Replace("\r", ""));
            Assert.Contains("FPS_Limit = 144", config);
            Assert.Contains("UI_Scale = 3", config);
            Assert.Contains("HotbarScrollDirection = true", config);
            Assert.Equal(144, Application.targetFrameRate);
            Assert.Equal(3, CanvasScaleController.ManualUIScale);
            Game.AudioMixer.GetFloat("MusicVolume", out float music);
            // The music channel is checked at 0.45 in linear terms, while the config holds 0.5, so
            // the mixer value is not simply the stored setting.
            Assert.Equal(MathUtil.LinearToDecibel(0.45f), music);

            Assert.True(Directory.Exists(Path.Combine(DataPath, "Profiles")));
            Assert.True(Directory.Exists(Path.Combine(DataPath, "Screens")));

            Assert.Null(ProfileManager.GetPlayerProfile(0));
            Assert.Equal("Brathum", ProfileManager.GetPlayerProfile(1).characterDescription.characterName);
            Assert.Equal(120, ProfileManager.GetPlayerProfile(1).bankGold);

            Assert.Same(db, Assert.Single(SODatabase.AllDatabases));
            Assert.Same(ore, db.Get("Item", "copper_ore"));

            // The main logic and debug screen objects, started; the session asset cleared by the main logic's Start.
            Assert.NotNull(GameObject.Find("Below The Stone Main Logic").GetComponent<BelowTheStoneMainLogic>());
            Assert.NotNull(GameObject.Find("DEBUG MENU").GetComponent<DebugScreen>());
            Assert.True(BelowTheStoneMainLogic.UIActions.enabled);
            Assert.NotNull(Game.SessionData.bankInventory);
            // consoleMessages is a static field of DebugScreen, so Get receives a null target and
            // the type to search.
            var console = (Queue<string>)Get(null, "consoleMessages", typeof(DebugScreen));
            Assert.Contains("Welcome! You found the debug screen!", console);

            // Rand is seeded from the launch time.
            uint next = Rand.Next();
            // Reseeding from the launch time and drawing again gives the same value only if the
            // start's last seed was this time and no value had been drawn since.
            Rand.SetSeed((uint)(Game.TimeGameWasLaunched % uint.MaxValue));
            Assert.Equal(next, Rand.Next());
            // The launch time must lie no more than 60 below the current GetUnixTime value.
            Assert.InRange(Game.TimeGameWasLaunched, BtsUtil.GetUnixTime() - 60, BtsUtil.GetUnixTime());
        }

        [Fact]
        public void NextStartKeepsConfigValuesAndFillsMissingKeys()
        {
            StartProgram();
            // The master value is changed and the FPS_Limit line is removed. This checks that the
            // next start keeps the edit and writes the missing key back with its default of 144.
            string edited = ConfigText.Replace("Master = 1", "Master = 0.25");
            edited = string.Join("\n", System.Array.FindAll(edited.Split('\n'), l => !l.StartsWith("FPS_Limit")));
            File.WriteAllText(GameConfig.ConfigFilePath, edited);

            Restart();

            Assert.Equal(0.25f, GameConfig.MasterVolume);
            Game.AudioMixer.GetFloat("MasterVolume", out float master);
            Assert.Equal(MathUtil.LinearToDecibel(0.25f), master);
            Assert.Equal(144, GameConfig.FPS_Limit);
            Assert.Contains("Master = 0.25", ConfigText);
            Assert.Contains("FPS_Limit = 144", ConfigText);
        }
    }
}
