/*
 * Runs one game loop end to end: main menu, kingdom, the loading screen, a generated cave, and
 * back to the kingdom. Each scene is built by its registered builder as it loads. The cave is
 * generated from CaveData's single-biome layer at the 8-chunk size that SmallLevel writes.
 * Generation runs on a worker thread, so StepUntil polls frames until the cave scene is active.
 * The saved profile is read back from disk to check both the gold saved on entering the cave and
 * the embark count saved on leaving it.
 */
using System.IO;
using BelowTheStone.LevelSystem;
using BelowTheStone.Missions;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

namespace BelowTheStone.Tests
{
    public class SceneFlowTests : FlowTest
    {
        [Fact]
        public void KingdomToGeneratedCaveAndBackSavesTheProfile()
        {
            // CurrentLevel is static, so it is cleared first; the size assertion must then read
            // the level generated in this test.
            LevelManager.CurrentLevel = null;
            // 8 is the level size in chunks that the generated level is asserted to have.
            SmallLevel(8);
            CaveLayer layer = CaveData();
            LoadingScreen loading = null;
            EngineHost.RegisterScene("MainMenu", () => State(GameState.Type.mainMenu));
            EngineHost.RegisterScene("KingdomScene", () =>
            {
                State(GameState.Type.kingdom);
                new GameObject("Kingdom Manager", typeof(KingdomManager));
                new GameObject("Pathfinding", typeof(PathfindingManager));
            });
            // The builder keeps the loading screen so its private label can be read after the cave
            // loads.
            EngineHost.RegisterScene("Loading Screen", () => loading = Make<LoadingScreen>("Loading Screen", l =>
            {
                Set(l, "background", Make<RectTransform>("Background", null, l.transform));
                Set(l, "labelLoading", Label("Loading", l.transform));
                Set(l, "labelProgress", Label("Progress", l.transform));
                Set(l, "labelTip", Label("Tip", l.transform));
                Set(l, "levelGenDebugData", ScriptableObject.CreateInstance<LevelGenDebugData>());
            }));
            EngineHost.RegisterScene("CaveScene", () =>
            {
                State(GameState.Type.cave);
                new GameObject("Cave Scene Manager", typeof(CaveSceneManager));
                // The cave scene holds a post-processing Volume whose profile carries
                // LiftGammaGain and DepthOfField.
                var profile = ScriptableObject.CreateInstance<VolumeProfile>();
                profile.components.Add(ScriptableObject.CreateInstance<LiftGammaGain>());
                profile.components.Add(ScriptableObject.CreateInstance<DepthOfField>());
                Make<Volume>("Post Processing", v => v.profile = profile);
            });

            StartGame();
            EngineHost.Step();
            // Slot 0 gets an empty profile marked as past the tutorial, then becomes the active
            // one that saves write to.
            ProfileManager.CreateEmptyProfile(0);
            PlayerProfile profile = ProfileManager.GetPlayerProfile(0);
            profile.eventsData.tutorialFinished = true;
            ProfileManager.SetActiveProfile(profile);
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
            EngineHost.Step();
            Assert.Equal("KingdomScene", ActiveScene);

            // A mission chosen at the foreman, then the gate: missions activated, the cave generated behind the loading screen.
            Session.AddGold(250);
            Session.AddNewMission(new MissionInfo { GoldReward = 20 });
            Singleton<KingdomManager>.Current.LeaveKingdomToCave();
            // Leaving the kingdom moves the one assigned mission to active: 1 active, 0 assigned.
            Assert.Equal(1, Session.TotalActiveMissions);
            Assert.Equal(0, Session.TotalMissionsAssigned);

            Game.GenerateAndGoToCave(layer);
            // Going to the cave stops time at once, and it is back at 1 once the cave scene is
            // active.
            Assert.Equal(0f, Time.timeScale);
            EngineHost.Step();
            Assert.True(Game.IsOnLoadingScreen);
            Assert.NotNull(loading);
            Assert.True(StepUntil(() => ActiveScene == "CaveScene"), "the cave scene did not load");
            // Get reads the private label field; a value that is not a TextMeshProUGUI gives null
            // and fails the check.
            Assert.Equal("Strike the earth!", Get(loading, "labelLoading") is TMPro.TextMeshProUGUI t ? t.text : null);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(8, LevelManager.CurrentLevel.levelGrid.levelSizeInChunks);
            Assert.True(LevelManager.CurrentLevel.GetBlockState(new BlockPosition(0, 0)).IsAir);
            // The 250 gold added in the kingdom is already on disk by the time the cave is active.
            Assert.Equal(250, LoadSaved().bankGold);

            // One more frame records the embark and leaves the loading screen.
            EngineHost.Step();
            Assert.Equal(1, Session.TotalCaveEmbarks);
            Assert.False(Game.IsOnLoadingScreen);

            // Leaving (the descent end screen's button): fade, save, kingdom.
            Singleton<CaveSceneManager>.Current.StartCoroutine(BelowTheStoneMainLogic.LeaveCave());
            // 30 frames of 1/60 s put the fade about half done, while the cave scene is still
            // active.
            EngineHost.Step(30);
            Assert.InRange(BelowTheStoneMainLogic.screenFadeOut, 0.3f, 0.7f);
            Assert.Equal("CaveScene", ActiveScene);
            Assert.True(StepUntil(() => ActiveScene == "KingdomScene", 5));
            Assert.Equal(GameState.Type.kingdom, BelowTheStoneMainLogic.CurrentGameState);
            // The save made on leaving holds the one embark.
            Assert.Equal(1, LoadSaved().totalCaveEmbarks);
            Assert.Equal("", Exceptions);
        }

        /// <summary>
        /// Reads slot 0 from its file rather than memory, so assertions check what was actually
        /// written.
        /// </summary>
        private static PlayerProfile LoadSaved() => ProfileManager.LoadProfile(ProfileManager.GetProfilePath(0));
    }
}
