// J24: with a mission done the escape pod is summoned, its area fills while the player stands in it, the pod
// lands and takes the player away, the cave is left with the statistics and the end screen pays the missions.
using System;
using System.Collections.Generic;
using System.IO;
using BelowTheStone.Databases;
using BelowTheStone.LevelSystem;
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// These tests use EscapeTest's builders to set up a cave level, the player, and the escape
    /// objects or the layer exit.
    /// </summary>
    public class EscapeTests : EscapeTest
    {
        /// <summary>
        /// The helper compares the short name hash of layer 0's current state with the hash of the
        /// given state name.
        /// </summary>
        private static bool Playing(Animator a, string state) => a.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(state);

        [Fact]
        public void TheEscapePodIsSummonedLandsTakesThePlayerAndTheEndScreenPaysTheDoneMissions()
        {
            BootWithBlocks(Item("coal", "Coal", true), Item("fossil_item", "Fossil", true));
            Scene(GameState.Type.cave);
            BelowTheStoneMainLogic.SetCurrentGameState(GameState.Type.cave);
            EngineHost.Step(); // the main logic's start clears the session
            // Both random generators get seed 3, so the pod's position and other random picks
            // repeat from run to run.
            Random.InitState(3);
            Rand.SetSeed(3);
            // There are two missions: 3 coal for 40 gold and 2 fossil for 70. The player also
            // starts with 100 gold in hand.
            var coal = new CollectMissionInfo(ItemDB.GetItem("coal"), 3) { GoldReward = 40 };
            var fossil = new CollectMissionInfo(ItemDB.GetItem("fossil_item"), 2) { GoldReward = 70 };
            Session.AddNewMission(coal);
            Session.AddNewMission(fossil);
            Session.GenerateActiveMissions();
            Session.AddGold(100);

            // a cave of dirt walls, the HUD, the player and the scene's escape objects
            Level level = AirLevel(8);
            BlockType dirt = LevelContent.Get<BlockType>("dead_dirt");
            // The loop fills a 64 by 64 block square, -32 to 31 on both axes, with dirt, so
            // anything the pod needs open has to be dug out.
            for (int y = -32; y < 32; y++)
            {
                for (int x = -32; x < 32; x++)
                {
                    level.GetBlockState(new BlockPosition(x, y)).SetBlock(dirt);
                }
            }
            Hud hud = BuildHud();
            MainCamera();
            PlayerObject player = Walker(Vector3.zero);
            Obj<CaveSceneManager>("Cave Scene Manager");
            Escape e = EscapeScene(hud);
            EngineHost.Step(2);
            // No mission is done yet, so the summon button stays hidden.
            Assert.False(e.Button.gameObject.activeSelf);

            // the quota is reached: the summon button shows, and the gamepad's call button summons the pod nearby
            coal.CurrentCollected = 3;
            EngineHost.Step(2);
            Assert.True(e.Button.gameObject.activeSelf);
            HostInput.ConnectGamepad();
            // The press and the release are split over separate steps so the input system sees a
            // whole press of the button.
            HostInput.Press("<Gamepad>/buttonWest");
            EngineHost.Step();
            HostInput.Release("<Gamepad>/buttonWest");
            EngineHost.Step();
            Assert.False(e.Button.gameObject.activeSelf);
            Assert.True(e.Area.gameObject.activeSelf);
            Vector2 zone = e.Area.transform.position;
            // The pod zone lies 8 to 12 units from the player at the origin.
            Assert.InRange(zone.magnitude, 8f, 12f);
            Assert.Equal(zone, (Vector2)e.Pod.transform.position);
            // The zone cell and the offset (3, 3) are air, while (4, 3) and (0, 6) are still dirt.
            // So a hole reaching 3 cells out has been cleared, with its corners left solid.
            Assert.True(level.GetBlockState(new BlockPosition(zone)).IsAir);
            Assert.True(level.GetBlockState(new BlockPosition(zone) + new BlockPosition(3, 3)).IsAir);
            Assert.False(level.GetBlockState(new BlockPosition(zone) + new BlockPosition(4, 3)).IsAir); // the hole's corners stay
            Assert.False(level.GetBlockState(new BlockPosition(zone) + new BlockPosition(0, 6)).IsAir);
            Assert.True(level.IsTileWalkable(new BlockPosition(zone).x, new BlockPosition(zone).y));

            // standing in the area fills it and wakes the caves; at 100 % the pod is called down
            player.transform.position = zone;
            // After 60 steps (1 s) inside the area, the progress is 0.2 to 0.3, so filling it
            // takes roughly four to five seconds.
            EngineHost.Step(60);
            Assert.True(e.Sequence.Started);
            Assert.InRange(e.Area.Progress, 0.2f, 0.3f);
            // The progress label shows the progress rounded to a whole percent.
            Assert.Equal(Mathf.RoundToInt(e.Area.Progress * 100) + "%", ((TMP_Text)Get(e.Area, "labelProgress")).text);
            Assert.Equal("Incoming...", ((TMP_Text)Get(e.Area, "labelText")).text);
            Assert.Equal("The Caves Are Awakening!", Object.FindObjectOfType<UI_ShortTextPresenter>().GetComponent<TMP_Text>().text);
            Assert.False(e.Pod.pod.gameObject.activeSelf);
            EngineHost.Step(60);
            Assert.Equal("battle song", e.Music.musicSource.clip.name);
            // By now 260 steps (about 4.3 s) have passed in the area, and the pod is visible and
            // playing land.
            EngineHost.Step(140);
            Assert.True(e.Pod.pod.gameObject.activeSelf);
            Assert.True(Playing(e.Pod.animator, "land"));
            Assert.False(((Component)Get(e.Area, "textTransform")).gameObject.activeSelf);

            // the landing animation's event turns the pod's collider on: the player touching it jumps in
            e.Pod.OnPodLanded();
            EngineHost.Step(40);
            Assert.Same(e.Pod.playerPodAnchor, player.transform.parent);
            Assert.True(player.CreatureLogic.invulnerable);
            Assert.True(EscapePod.IsEscapeSequence);
            Assert.StartsWith("ESCAPING - ", e.Pod.escapeText.text);
            // Missions are not counted yet while the player is being carried away.
            Assert.Equal(0, Session.TotalMissionsCompleted);

            // three seconds later the pod leaves: the cave is escaped with its completed missions
            EngineHost.Step(185);
            Assert.True(Playing(e.Pod.animator, "escape"));
            Assert.False(Camera.main.GetComponent<CameraController>().enabled);
            Assert.Equal(1, Session.TotalMissionsCompleted);
            Assert.Equal(1, Session.TotalSuccessfulEmbarks);
            // The bank still holds 100 here: the mission reward is not yet added.
            Assert.Equal(100, Session.BankGold);

            // the animation's last event shows the end screen: the done mission is paid, the other crossed out
            e.Pod.OnEscapePodLeft();
            Assert.False(e.Pod.escapeText.gameObject.activeSelf);
            Assert.True(e.EndScreen.gameObject.activeSelf);
            // 100 plus the coal mission's 40 gives 140. The unfinished fossil mission's 70 is not
            // paid.
            Assert.Equal(140, Session.BankGold);
            // The gold label still shows the old 100 until OnUpdateMoneyVisualiser steps it.
            Assert.Equal("100 Gold", ((TMP_Text)Get(e.EndScreen, "goldVisualizerLable")).text);
            var items = (MissionCompletedItem[])Get(e.EndScreen, "missionItems");
            Assert.Equal("Collect 3 Coal", ((TMP_Text)Get(items[0], "labelMissionName")).text);
            Assert.Equal("+40", ((TMP_Text)Get(items[0], "labelGold")).text);
            Assert.False(((Component)Get(items[0], "imageCrossout")).gameObject.activeSelf);
            Assert.Equal("Collect 2 Fossil", ((TMP_Text)Get(items[1], "labelMissionName")).text);
            Assert.True(((Component)Get(items[1], "imageCrossout")).gameObject.activeSelf);
            // Only two missions exist, so the third line is hidden.
            Assert.False(items[2].gameObject.activeSelf);
            e.EndScreen.OnUpdateMoneyVisualiser();
            e.EndScreen.OnUpdateMoneyVisualiser();
            // After the two calls the label has reached the new total of 140.
            Assert.Equal("140 Gold", ((TMP_Text)Get(e.EndScreen, "goldVisualizerLable")).text);
            e.EndScreen.OnIntroPlayed();
            // OnIntroPlayed reveals the return button that the end screen builder hid.
            Assert.True(((Component)Get(e.EndScreen, "buttonReturn")).gameObject.activeSelf);
        }

        [Fact]
        public void TheBossDeathOpensTheExitThatTakesThePlayerToTheNextLayersGeneration()
        {
            BootWithBlocks();
            // The static db fields of Ores and Entities are pointed at the level content database.
            SetField(null, "db", LevelContent.Database, typeof(Ores));
            SetField(null, "db", LevelContent.Database, typeof(Entities));
            string streaming = Path.Combine(DataPath, "StreamingAssets");
            Directory.CreateDirectory(streaming);
            // The chunk-size setting is written as 8 into a fresh StreamingAssets folder, and the
            // later assert expects a level of 8 chunks.
            File.WriteAllText(Path.Combine(streaming, "LevelChunkSize.txt"), "8");
            EngineHost.StreamingAssetsPath = streaming;
            Scene(GameState.Type.cave);
            BelowTheStoneMainLogic.SetCurrentGameState(GameState.Type.cave);
            new GameObject("Debug", typeof(DebugScreen));
            Level first = AirLevel(4);
            var layer = ScriptableObject.CreateInstance<CaveLayer>();
            Set(layer, "biomes", new List<BiomeGenerationInfo> { new BiomeGenerationInfo { biome = LevelContent.Get<BiomeType>("dead_dirt"), offset = 0, width = 1, scale = 1 } });
            LevelContent.Loaded(layer);
            LoadingScreen loading = null;
            // The loading screen scene is built by a factory that stores the screen in loading, so
            // the test can read its labels.
            EngineHost.RegisterScene("Loading Screen", () => loading = Obj<LoadingScreen>("Loading Screen", null, l =>
            {
                Set(l, "background", Obj<RectTransform>("Background", l.transform));
                Set(l, "labelLoading", Text("Loading", l.transform));
                Set(l, "labelProgress", Text("Progress", l.transform));
                Set(l, "labelTip", Text("Tip", l.transform));
                Set(l, "levelGenDebugData", ScriptableObject.CreateInstance<LevelGenDebugData>());
            }));
            EngineHost.RegisterScene("CaveScene", () => Scene(GameState.Type.cave));
            EngineHost.Step();

            // the exit prefab, the boss holding it, the player nearby
            var exit = new GameObject("Layer Exit");
            exit.SetActive(false);
            exit.AddComponent<BoxCollider2D>().isTrigger = true;
            Set(exit.AddComponent<LayerExitPoint>(), "destinationLayer", layer);
            EngineHost.RegisterAsset("Layer Exit", exit);
            exit.SetActive(true);
            var boss = new GameObject("Cave Troll");
            boss.SetActive(false);
            boss.transform.position = new Vector3(5, 0, 0);
            boss.AddComponent<Rigidbody2D>();
            boss.AddComponent<DamageReciever>();
            boss.AddComponent<CharacterMover>();
            // The boss has 50 health, so the 60 damage dealt later is more than enough to kill it.
            Set(boss.AddComponent<CreatureObject>(), "health", new Health(50));
            Set(boss.AddComponent<BossCreature>(), "layerExitPrefab", exit);
            boss.SetActive(true);
            PlayerObject player = Walker(new Vector3(-5, 0, 0));
            EngineHost.Step(2);
            // No exit exists while the boss is alive.
            Assert.Null(Object.FindObjectOfType<LayerExitPoint>());

            // the boss dies: the exit opens where it stood; walking into it starts the next layer's generation
            boss.GetComponent<DamageReciever>().DealDamage(60f);
            EngineHost.Step(2);
            LayerExitPoint opened = Object.FindObjectOfType<LayerExitPoint>();
            Assert.NotNull(opened);
            Assert.Equal(new Vector3(5, 0, 0), opened.transform.position);
            Assert.Equal(1f, Time.timeScale);
            player.transform.position = opened.transform.position;
            EngineHost.Step(2);
            // Entering the exit drops Time.timeScale from 1 to 0 and loads the loading screen.
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(loading);
            Assert.Equal("Generating Cave...", ((TMP_Text)Get(loading, "labelLoading")).text);
            // The loop steps with a 1 ms sleep until the cave scene is active or 60 seconds of
            // real time have passed.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "CaveScene" && DateTime.Now < end)
            {
                EngineHost.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.Equal("CaveScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // The new cave scene has a new Level of 8 chunks, and time runs at 1 again.
            Assert.NotSame(first, LevelManager.CurrentLevel);
            Assert.Equal(8, LevelManager.CurrentLevel.levelGrid.levelSizeInChunks);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
