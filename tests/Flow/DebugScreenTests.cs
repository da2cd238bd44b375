/*
 * Drives the debug screen opened with F3 through the flow harness: its log and the buttons a debug
 * build offers, each test starting the game, loading a game state and then clicking labelled GUI
 * buttons. Screen, Shown and Console read the screen's private display flag and its static console
 * text by reflection, so each check sees the state the screen itself holds. The
 * DisableBasedOnProgramArgs test sits apart and only compares an object's active state with the
 * process's command-line arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class DebugScreenTests : FlowTest
    {
        /// <summary>
        /// Looks the screen up each time, since scene loads can replace it.
        /// </summary>
        private static DebugScreen Screen => UnityEngine.Object.FindObjectOfType<DebugScreen>();
        private static bool Shown => (bool)Get(Screen, "display");
        /// <summary>
        /// consoleString is a static field, read with a null target and the DebugScreen type.
        /// </summary>
        private static string Console => Get(null, "consoleString", typeof(DebugScreen)).ToString();

        /// <summary>
        /// Clicks the GUI button with this label, then steps the given frames; scene switches below
        /// pass 2.
        /// </summary>
        private static void Click(string label, int frames = 1)
        {
            HostGUI.Click(label);
            EngineHost.Step(frames);
        }

        private static void F3()
        {
            HostInput.Press("<Keyboard>/f3");
            EngineHost.Step();
            HostInput.Release("<Keyboard>/f3");
            EngineHost.Step();
        }

        [Fact]
        public void F3ShowsTheDebugScreenWithItsLog()
        {
            StartGame();
            EngineHost.Step();
            Assert.False(Shown);
            F3();
            Assert.True(Shown);
            Assert.StartsWith("Welcome! You found the debug screen!", Console);

            for (int i = 0; i < 30; i++)
            {
                DebugScreen.LogMessage("line " + i);
            }
            // The console ends in a newline, so empty entries are removed before counting.
            string[] lines = Console.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(21, lines.Length);
            Assert.Equal("line 9", lines[0]);
            Assert.Equal("line 29", lines[20]);

            // a release player offers no debug buttons
            Click("Add 100 Coins");
            Assert.Equal(0, Session.BankGold);

            F3();
            Assert.False(Shown);
            Assert.Equal("", Exceptions);
        }

        [Fact]
        public void DisableBasedOnProgramArgsHidesItsObjectWhenTheArgumentIsGiven()
        {
            // Uses the test process's own last argument, so the matching object always finds its
            // argument.
            string given = Environment.GetCommandLineArgs().Last();
            DisableBasedOnProgramArgs matching = Make<DisableBasedOnProgramArgs>("Demo Banner", d => Set(d, "argToLookFor", given));
            DisableBasedOnProgramArgs other = Make<DisableBasedOnProgramArgs>("Other Banner", d => Set(d, "argToLookFor", "-no-such-argument"));
            // The matching object is already inactive when Make returns.
            Assert.False(matching.gameObject.activeSelf);
            Assert.True(other.gameObject.activeSelf);
        }

        [Fact]
        public void DebugButtonsGiveCoinsSetDemoTimeAndSwitchScenes()
        {
            // A debug build makes the screen offer its buttons.
            EngineHost.DebugBuild = true;
            EngineHost.RegisterScene("MainMenu", () => State(GameState.Type.mainMenu));
            EngineHost.RegisterScene("KingdomScene", () => State(GameState.Type.kingdom));
            EngineHost.RegisterScene("Tutorial", () => State(GameState.Type.tutorial));
            StartGame();
            EngineHost.Step();
            ProfileManager.CreateEmptyProfile(0);
            ProfileManager.SetActiveProfile(ProfileManager.GetPlayerProfile(0));
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.tutorial);
            EngineHost.Step();
            F3();

            Click("Add 100 Coins");
            Assert.Equal(100, Session.BankGold);

            try
            {
                // Replaces the "30" in the screen's text field with "45" before the button reads
                // it.
                HostGUI.Type("30", "45");
                Click("Set Demo Time");
                Assert.Equal(45, BelowTheStoneMainLogic.demoSessionDuraion);
                Assert.EndsWith("Set demo timer to 45 minutes" + Environment.NewLine, Console);
            }
            finally
            {
                // demoSessionDuraion is static, so it is put back to 30 whether or not the asserts
                // pass.
                BelowTheStoneMainLogic.demoSessionDuraion = 30;
            }

            // Resetting reloads Tutorial, and a new GameState object shows the scene really
            // restarted.
            GameState before = GameState.current;
            Click("Reset current scene", 2);
            Assert.Equal("Tutorial", ActiveScene);
            Assert.NotSame(before, GameState.current);

            // Skipping lands in the kingdom, marks the tutorial finished and saves the profile
            // with the 100 coins.
            Click("Skip Tutorial", 2);
            Assert.Equal("KingdomScene", ActiveScene);
            Assert.True(Session.TutorialFinished);
            PlayerProfile saved = ProfileManager.LoadProfile(ProfileManager.GetProfilePath(0));
            Assert.True(saved.eventsData.tutorialFinished);
            Assert.Equal(100, saved.bankGold);

            // only the tutorial offers to skip it
            Click("Skip Tutorial", 2);
            Click("Go to Kingdom", 2);
            Assert.Equal("KingdomScene", ActiveScene);
            Assert.NotNull(GameState.current);
            Assert.Equal("", Exceptions);
        }

        [Fact]
        public void GoToCaveGeneratesTheMainLayer()
        {
            EngineHost.DebugBuild = true;
            // With no current level, going to the cave has to generate one from the registered
            // data.
            LevelManager.CurrentLevel = null;
            SmallLevel(8);
            var data = ScriptableObject.CreateInstance<LevelGenerationData>();
            data.mainLayers = new List<CaveLayer> { CaveData() };
            // The generation data is found under the asset name "Main Level Gen Data", with its
            // one main layer.
            EngineHost.RegisterAsset("Main Level Gen Data", data);
            EngineHost.RegisterScene("MainMenu", () => State(GameState.Type.mainMenu));
            EngineHost.RegisterScene("KingdomScene", () =>
            {
                State(GameState.Type.kingdom);
                new GameObject("Pathfinding", typeof(PathfindingManager));
            });
            EngineHost.RegisterScene("Loading Screen", () => Make<LoadingScreen>("Loading Screen", l =>
            {
                Set(l, "background", Make<RectTransform>("Background", null, l.transform));
                Set(l, "labelLoading", Label("Loading", l.transform));
                Set(l, "labelProgress", Label("Progress", l.transform));
                Set(l, "labelTip", Label("Tip", l.transform));
                Set(l, "levelGenDebugData", ScriptableObject.CreateInstance<LevelGenDebugData>());
            }));
            EngineHost.RegisterScene("CaveScene", () => State(GameState.Type.cave));
            StartGame();
            EngineHost.Step();
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
            EngineHost.Step();
            F3();

            Click("Go to Cave");
            // Generation runs over many frames, so the test steps until the cave scene is active.
            Assert.True(StepUntil(() => ActiveScene == "CaveScene"));
            // The generated level has 8 chunks a side, as the level set up by SmallLevel(8)
            // expects.
            Assert.Equal(8, LevelManager.CurrentLevel.levelGrid.levelSizeInChunks);
            Assert.Equal("", Exceptions);
        }

        [Fact]
        public void GiveItemPutsTheTypedItemIntoThePlayersInventory()
        {
            EngineHost.DebugBuild = true;
            ItemType bar = Element<ItemType>("Item", "copper_bar");
            CaveData(bar);
            EngineHost.RegisterScene("MainMenu", () => State(GameState.Type.mainMenu));
            EngineHost.RegisterScene("KingdomScene", () =>
            {
                State(GameState.Type.kingdom);
                Player();
            });
            StartGame();
            EngineHost.Step();
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
            EngineHost.Step();
            F3();

            // Replaces the "test_item 1" text with "copper_bar 5", an item id and a count.
            HostGUI.Type("test_item 1", "copper_bar 5");
            Click("Give Item");
            var given = Session.PlayerInventory.MainInventory.GetStack(0);
            Assert.Same(bar, given.ItemType);
            Assert.Equal(5, given.StackSize);
            Assert.EndsWith("Added 5 copper_bar to inventory" + Environment.NewLine, Console);
            Assert.Equal("", Exceptions);
        }

        [Fact]
        public void PreviewsPrintTheLevelsCavesBiomesAndOres()
        {
            EngineHost.DebugBuild = true;
            CaveLayer layer = CaveData();
            BiomeType biome = layer.Biomes[0].biome;
            OreType tin = Databases.Ores.GetOre("tin_ore");

            // the level as generation leaves it: one chunk, all in the biome, air but for two blocks, one holding tin
            new GameObject("Pathfinding", typeof(PathfindingManager));
            // One chunk at chunk position (-1,-1): the asserts below map block (-6,-7) to pixel
            // (2,1) and (-3,-2) to pixel (5,6), adding 8 to each coordinate.
            var level = new Level(1, new ChunkPosition(-1, -1));
            foreach (BlockPosition p in LevelUtil.IterateLevel(level))
            {
                level.GetTile(p).SetBiome(biome);
            }
            level.GetBlockState(new BlockPosition(-6, -7)).SetBlock(biome.MainBlock);
            level.GetBlockState(new BlockPosition(-3, -2)).SetBlock(biome.MainBlock);
            level.GetBlockState(new BlockPosition(-3, -2)).SetOre(tin);
            LevelManager.CurrentLevel = level;
            // chunks stream once the level is marked generated; this scene holds no chunk prefab
            LevelManager.levelIsGenerated = false;

            EngineHost.RegisterScene("MainMenu", () => State(GameState.Type.mainMenu));
            EngineHost.RegisterScene("CaveScene", () =>
            {
                State(GameState.Type.cave);
                Transform player = Player().transform;
                Make<ChunkManager>("Chunks", c => Set(c, "playerTransform", player));
            });
            StartGame();
            EngineHost.Step();
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.cave);
            EngineHost.Step();
            F3();

            Texture2D Print(string label)
            {
                // Clicks the preview button, checks the console's last line and returns the 8
                // pixel wide printed map.
                Click("Generate " + label + " Preview");
                Assert.EndsWith("Generated " + label + " Preview" + Environment.NewLine, Console);
                var map = (Texture2D)Get(Screen, "printedMap");
                Assert.Equal(8, map.width);
                return map;
            }
            Texture2D cave = Print("Cave");
            // White marks the two solid blocks, while (1,2) is air and prints black.
            Assert.Equal(Color.white, cave.GetPixel(2, 1));
            Assert.Equal(Color.white, cave.GetPixel(5, 6));
            Assert.Equal(Color.black, cave.GetPixel(1, 2));
            // A biome preview pixel takes the biome's DebugColor.
            Assert.Equal(biome.DebugColor, Print("Biome").GetPixel(4, 4));
            Texture2D ores = Print("Ore");
            Assert.Equal(new Color32(255, 128, 0, 255), (Color32)ores.GetPixel(5, 6)); // the ore sprite's orange, in 8 bits
            // The solid block without ore prints black on the ore map.
            Assert.Equal(Color.black, ores.GetPixel(2, 1));
            Assert.Equal("", Exceptions);
        }
    }
}
