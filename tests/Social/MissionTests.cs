using System.Collections.Generic;
using System.Linq;
using BelowTheStone.Databases;
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace BelowTheStone.Tests
{
    public class MissionTests : SocialTest
    {
        private static MissionSelectionUI Selector(string name, Transform parent, Sprite coin) =>
            Obj<MissionSelectionUI>(name, parent, s =>
            {
                s.textRenderer = Text("Title", s.transform);
                s.stackDisplay = StackDisplay(s.transform);
                s.goldSlot = new MissionSelectionUI.RewardSlot { transform = s.transform, stackDisplay = StackDisplay(s.transform) };
                s.coinIcon = coin;
                s.backgrounds = new[] { Img("Background", s.transform) };
                s.backgroundsOver = new[] { Img("Background Over", s.transform) };
            });

        private static ItemStackDisplay StackDisplay(Transform parent) =>
            Obj<ItemStackDisplay>("Stack", parent, d =>
            {
                Set(d, "itemImage", Img("Image", d.transform));
                Set(d, "stackSizeText", Text("Size", d.transform));
            });

        /// <summary>The foreman's mission board in the kingdom: five offered missions, three assigned slots, reward icons.</summary>
        private ForemanMissionsUI Foreman()
        {
            Obj<KingdomManager>("Kingdom Manager");
            Sprite coin = Spr(8);
            var root = new GameObject("Foreman UI");
            root.SetActive(false);
            var offered = new GameObject("Missions").transform;
            offered.parent = root.transform;
            var assigned = new GameObject("Assigned").transform;
            assigned.parent = root.transform;
            for (int i = 0; i < 5; i++)
            {
                Selector("Mission " + i, offered, coin);
            }
            for (int i = 0; i < 3; i++)
            {
                Selector("Assigned " + i, assigned, coin);
            }
            var icons = new ForemanRewardIcon[3];
            for (int i = 0; i < 3; i++)
            {
                icons[i] = Obj<ForemanRewardIcon>("Reward " + i, root.transform, f =>
                {
                    Set(f, "background", Img("Background", f.transform));
                    Set(f, "icon", Img("Icon", f.transform));
                    Set(f, "checkMark", Obj<ImageAnimation>("Check", f.transform));
                });
            }
            ForemanMissionsUI ui = root.AddComponent<ForemanMissionsUI>();
            ui.missionSelectorsContainer = offered.gameObject;
            ui.assignedMissionsSelectorsContainer = assigned.gameObject;
            ui.labelMissionsAccepted = Text("Accepted", root.transform);
            ui.labelDialog = Text("Dialog", root.transform);
            ui.uiSoundPlayer = UiSounds;
            ui.assignMissionSound = Beep;
            ui.removeMissionSound = Beep;
            ui.commentMissionAssigned = new[] { "Good luck down there." };
            ui.commentMissionUnassigned = new[] { "Changed your mind?" };
            Set(ui, "rewardIcons", icons);
            root.SetActive(true);
            return ui;
        }

        private static List<MissionSelectionUI> Selectors(ForemanMissionsUI ui, string container) =>
            ((GameObject)(container == "Missions" ? ui.missionSelectorsContainer : ui.assignedMissionsSelectorsContainer))
                .GetComponentsInChildren<MissionSelectionUI>(true).ToList();

        private static MissionInfo MissionOf(MissionSelectionUI s) => (MissionInfo)Get(s, "thisMission");

        private static void Click(Component c)
        {
            HostInput.PointerClick(c.gameObject);
            EngineHost.Step();
        }

        [Fact]
        public void ForemanMissionsAreAssignedCarriedIntoTheCaveAdvancedAndPaid()
        {
            Boot(MissionContent());
            Scene(GameState.Type.kingdom);
            EngineHost.Step();
            Random.InitState(7);
            Rand.SetSeed(7);
            ForemanMissionsUI foreman = Foreman();
            MessageBox box = MessageBoxWindow();
            EngineHost.Step();

            // the board offers five generated missions, with their titles and gold
            List<MissionSelectionUI> offered = Selectors(foreman, "Missions");
            List<MissionSelectionUI> assignedList = Selectors(foreman, "Assigned");
            Assert.All(offered, s => Assert.Matches("^(Collect|Slay|Mine) \\d+ ", s.textRenderer.text));
            MissionSelectionUI kill = offered.First(s => MissionOf(s) is KillMissionInfo);
            MissionSelectionUI collect = offered.First(s => MissionOf(s) is CollectMissionInfo);
            MissionSelectionUI mine = offered.First(s => MissionOf(s) is MineMissionInfo);
            MissionSelectionUI other = offered.First(s => s != kill && s != collect && s != mine);

            // assign three, then take one back from the assigned list and assign another in its place
            Click(collect);
            Click(other);
            Click(kill);
            Assert.Equal(new[] { MissionOf(collect), MissionOf(other), MissionOf(kill) }, Session.newlyAssignedMissions);
            Assert.Equal("3/3", foreman.labelMissionsAccepted.text);
            Assert.Equal(MissionOf(other).GenerateMissionTitle(), assignedList[1].textRenderer.text);
            Click(assignedList[1]);
            Assert.Equal(new[] { MissionOf(collect), MissionOf(kill) }, Session.newlyAssignedMissions);
            Assert.Equal("2/3", foreman.labelMissionsAccepted.text);
            Assert.Equal(MissionOf(kill).GenerateMissionTitle(), assignedList[1].textRenderer.text);
            Click(mine);
            Click(other);
            Assert.Equal(3, Session.newlyAssignedMissions.Count);
            Assert.True(box.Shown);
            Assert.Equal("Max quests reached", box.labelTitle.text);
            Click(box.buttonOk);
            Assert.False(box.Shown);
            Assert.Equal(new[] { MissionOf(collect), MissionOf(kill), MissionOf(mine) }, Session.newlyAssignedMissions);

            // leaving the kingdom activates them
            KingdomManager.Current.LeaveKingdomToCave();
            Assert.Equal(3, Session.TotalActiveMissions);
            Assert.Empty(Session.newlyAssignedMissions);

            // the cave: quest tracker on the HUD, the player, a camera
            // the cave scene's objects (the kingdom's stay alive here)
            Scene(GameState.Type.cave);
            Hud hud = BuildHud();
            MainCamera();
            PlayerObject player = Player(Vector3.zero);
            Obj<CaveSceneManager>("Cave Scene Manager");
            QuestTracker tracker = Tracker(hud.Root.transform);
            EngineHost.Step();
            QuestTrackerLabel[] labels = tracker.GetComponentsInChildren<QuestTrackerLabel>(true);
            Assert.StartsWith("Collect <color=#4ED0FD>", labels[0].label.text);
            Assert.StartsWith("Slay <color=#4ED0FD>", labels[1].label.text);
            Assert.StartsWith("Mine <color=#4ED0FD>", labels[2].label.text);

            var collectInfo = (CollectMissionInfo)MissionOf(collect);
            var killInfo = (KillMissionInfo)MissionOf(kill);
            var mineInfo = (MineMissionInfo)MissionOf(mine);

            // kills of the bounty's creature
            CreatureObject creature = Obj<CreatureObject>("Creature", null, c => { c.gameObject.AddComponent<DamageReciever>(); Set(c, "creatureEntity", killInfo.EntityToKill); c.enabled = false; });
            for (int i = 0; i < killInfo.KillGoal; i++)
            {
                GameEvents.OnCreatureDeath.Invoke(creature);
            }
            // a drop of the mission item larger than the quota: the mission takes what it needs
            ItemDropEntity drop = Obj<ItemDropEntity>("Item Drop", null, d =>
            {
                d.gameObject.AddComponent<Rigidbody2D>();
                Set(d, "audioSource", d.gameObject.AddComponent<AudioSource>());
                Set(d, "dropSounds", Beep);
                var stack = new ItemDropStack();
                stack.SetItem(new ItemStack(collectInfo.ItemToCollect, collectInfo.CollectGoal + 3));
                Set(d, "item", stack);
                d.enabled = false;
            });
            GameEvents.OnItemPickedUpByPlayer.Invoke(drop);
            Assert.Equal(3, drop.ItemStack.StackSize);
            // walls of the ore mined
            var wall = new BlockTileData();
            wall.BlockState.SetOre(mineInfo.OreToMine);
            for (int i = 0; i < mineInfo.MineGoal; i++)
            {
                GameEvents.OnPlayerMined.Invoke(wall);
            }
            EngineHost.Step(2);

            Assert.True(Session.AllMissionsFinished);
            Assert.All(labels, l => Assert.True(l.checkMark.gameObject.activeSelf));
            Assert.EndsWith(killInfo.KillGoal + "/" + killInfo.KillGoal, labels[1].label.text);

            // the descent end screen pays each completed mission's gold; the escape counts them
            DescentEndScreen end = Obj<DescentEndScreen>("Descent End", hud.Root.transform, e =>
            {
                var items = new MissionCompletedItem[3];
                for (int i = 0; i < 3; i++)
                {
                    items[i] = Obj<MissionCompletedItem>("Mission " + i, e.transform, m =>
                    {
                        Set(m, "labelMissionName", Text("Name", m.transform));
                        Set(m, "imageCrossout", Img("Crossout", m.transform));
                        Set(m, "labelGold", Text("Gold", m.transform));
                        Set(m, "goldRewardPanel", Obj<RectTransform>("Gold Panel", m.transform));
                        Set(m, "rewards", new RectTransform[0]);
                        Set(m, "canvasGroup", m.gameObject.AddComponent<CanvasGroup>());
                    });
                }
                Set(e, "missionItems", items);
                Set(e, "rewardItems", new DescentRewardItem[0]);
                Set(e, "goldVisualizerLable", Text("Gold", e.transform));
                Set(e, "animator", e.gameObject.AddComponent<Animator>());
                Set(e, "buttonReturn", Obj<RectTransform>("Return", e.transform));
                e.gameObject.SetActive(false);
            });
            int gold = Session.BankGold;
            Singleton<CaveSceneManager>.Current.OnEscapedCave();
            end.Show();
            Assert.Equal(gold + collectInfo.GoldReward + killInfo.GoldReward + mineInfo.GoldReward, Session.BankGold);
            Assert.Equal(3, Session.TotalMissionsCompleted);
            MissionCompletedItem[] shown = end.GetComponentsInChildren<MissionCompletedItem>();
            Assert.Equal(collectInfo.GenerateMissionTitle(), ((TextMeshProUGUI)Get(shown[0], "labelMissionName")).text);
            Assert.Equal("+" + killInfo.GoldReward, ((TextMeshProUGUI)Get(shown[1], "labelGold")).text);
        }

        [Fact]
        public void BoardsOfferEveryKindAndPickupsFlyToTheTrackedMissionsLabel()
        {
            Boot(MissionContent());
            Scene(GameState.Type.cave);
            EngineHost.Step();
            // boards of five: kill, collect and mine missions all come up, never more than three of a kind
            var kinds = new HashSet<System.Type>();
            var board = new List<MissionInfo>();
            for (int round = 0; round < 20; round++)
            {
                MissionFactory.PopulateMissionInfoList(board, 5);
                Assert.Equal(5, board.Count);
                Assert.All(board.GroupBy(m => m.MissionType.missionNameID), g => Assert.InRange(g.Count(), 1, 3));
                kinds.UnionWith(board.Select(m => m.GetType()));
            }
            Assert.Equal(new HashSet<System.Type> { typeof(KillMissionInfo), typeof(CollectMissionInfo), typeof(MineMissionInfo) }, kinds);

            // a kill and a collect mission, both un-tracked in the journal, then tracked again collect first
            ItemType coal = ItemDB.GetItem("coal");
            Session.AddNewMission(new KillMissionInfo(Databases.Entities.GetEntity("bat"), 5));
            Session.AddNewMission(new CollectMissionInfo(coal, 5));
            Session.GenerateActiveMissions();
            Hud hud = BuildHud();
            MainCamera();
            Player(Vector3.zero);
            QuestTracker tracker = Tracker(hud.Root.transform);
            QuestTrackerLabel[] labels = tracker.GetComponentsInChildren<QuestTrackerLabel>(true);
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].icon.transform.position = new Vector3(0, 100 * (i + 1), 0);
            }
            EngineHost.Step();
            QuestTracker.TrackQuest(Session.GetActiveMission(0), false);
            QuestTracker.TrackQuest(Session.GetActiveMission(1), false);
            QuestTracker.TrackQuest(Session.GetActiveMission(1), true);
            QuestTracker.TrackQuest(Session.GetActiveMission(0), true);
            QuestTrackerLabel collectLabel = labels.Single(l => l.CurrentMission == Session.GetActiveMission(1));

            ItemDropEntity drop = Obj<ItemDropEntity>("Item Drop", null, d =>
            {
                d.gameObject.AddComponent<Rigidbody2D>();
                Set(d, "audioSource", d.gameObject.AddComponent<AudioSource>());
                Set(d, "dropSounds", Beep);
                var stack = new ItemDropStack();
                stack.SetItem(new ItemStack(coal, 8));
                Set(d, "item", stack);
                d.enabled = false;
            });
            GameEvents.OnItemPickedUpByPlayer.Invoke(drop);
            Assert.Equal(5, ((CollectMissionInfo)Session.GetActiveMission(1).MissionInfo).CurrentCollected);
            AnimatedItemUI flying = hud.Root.GetComponentsInChildren<AnimatedItemUI>().Single();
            Assert.Equal((Vector2)collectLabel.icon.transform.position, (Vector2)Get(flying, "destination"));
        }
    }
}
