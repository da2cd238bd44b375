/*
 * Boots a kingdom scene with a HUD, a quest tracker and a player, adds a collect mission and a
 * kill mission, sets the statistics, and records three slime kills. It then checks that the
 * journal, opened by key, shows the mission labels, the bestiary entry with its kill count and
 * rank stars, and the statistics. Further checks cover turning tracking off and on from a journal
 * entry, turning pages with the arrow keys and tabs, and closing the journal with escape. Page
 * turns are finished by calling the journal's flip and refresh callbacks directly after each
 * input.
 */
using System.Linq;
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace BelowTheStone.Tests
{
    public class JournalTests : SocialTest
    {
        /// <summary>
        /// Reads the text of a private TMP_Text field by reflection.
        /// </summary>
        private static string Text(object c, string field) => ((TMP_Text)Get(c, field)).text;

        private static void Tap(string control)
        {
            // Steps after both the press and the release, so the input handling sees each change
            // in its own frame.
            HostInput.Press(control);
            EngineHost.Step();
            HostInput.Release(control);
            EngineHost.Step();
        }

        [Fact]
        public void JournalShowsMissionsBestiaryAndStatisticsTracksMissionsAndTurnsPages()
        {
            CreatureEntityType slime = Creature("green_slime_medium", "Slime", 1, 3, 5);
            ItemType coal = Item("coal", "Coal", true);
            Boot(slime, coal, Creature("bat", "Bat"));
            Scene(GameState.Type.kingdom);
            Hud hud = BuildHud();
            QuestTracker tracker = Tracker(hud.Root.transform);
            Player(Vector3.zero);
            EngineHost.Step();
            Session.AddNewMission(new CollectMissionInfo(coal, 10));
            Session.AddNewMission(new KillMissionInfo(slime, 4));
            // The active missions come from the two missions added above and are then tracked in
            // this order.
            Session.GenerateActiveMissions();
            Session.TotalCaveEmbarks = 4;
            Session.TotalDeaths = 2;
            QuestTracker.TrackQuest(Session.GetActiveMission(0), true);
            QuestTracker.TrackQuest(Session.GetActiveMission(1), true);

            // three kills of a slime, recorded as the creature's death does
            for (int i = 0; i < 3; i++)
            {
                Session.OnEnemyKilled(slime);
            }
            // Three kills are enough for the creature's rank to reach 1.
            Assert.Equal(1, Session.GetCreatureData("green_slime_medium", false).rank);
            GameObject notification = (GameObject)Get(hud.JournalButton, "notification");
            // The journal button's notification is shown before the journal is opened.
            Assert.True(notification.activeSelf);

            // J opens the journal: missions, bestiary entry, statistics
            Tap("<Keyboard>/j");
            Assert.True(hud.Journal.Shown);
            JournalMissionEntry[] missions = hud.Journal.GetComponentsInChildren<JournalMissionEntry>(true);
            Assert.Equal("Collect <color=#4ED0FD>Coal</color> 0/10", Text(missions[0], "labelMissionName"));
            Assert.Equal("Slay <color=#4ED0FD>Slime</color> 0/4", Text(missions[1], "labelMissionName"));
            // The mission list has a third entry slot, which stays hidden when there are only two
            // missions.
            Assert.False(missions[2].gameObject.activeSelf);
            JournalCreatureEntry[] creatures = hud.Journal.GetComponentsInChildren<JournalCreatureEntry>(true);
            Assert.True(creatures[0].gameObject.activeSelf);
            // Only the slime has kills; the bat's entry stays hidden.
            Assert.False(creatures[1].gameObject.activeSelf);
            Assert.Equal("Slime", Text(creatures[0], "labelName"));
            Assert.Equal("3", Text(creatures[0], "labelKillCount"));
            Image[] stars = (Image[])Get(creatures[0], "rank");
            // The stars read white, white, then half-transparent black.
            Assert.Equal(new[] { Color.white, Color.white, new Color(0, 0, 0, 0.5f) }, stars.Select(s => s.color));
            Assert.True(((GameObject)Get(creatures[0], "glow")).activeSelf);
            // Opening the journal clears the notification.
            Assert.False(notification.activeSelf);
            var stats = (JournalStatistics)Get(hud.Journal, "journalStatisticsVisuals");
            Assert.Equal("4", Text(stats, "totalCaveEmbarks"));
            Assert.Equal("2", Text(stats, "deathsCountNumber"));

            // un-tracking hides the mission in the quest tracker; tracking it again shows it
            QuestTrackerLabel[] labels = tracker.GetComponentsInChildren<QuestTrackerLabel>(true);
            missions[0].OnTrackingSet(false);
            Assert.False(labels[0].gameObject.activeSelf);
            // Turning tracking off hides only that mission's tracker label.
            Assert.True(labels[1].gameObject.activeSelf);
            missions[0].OnTrackingSet(true);
            // A step lets the tracker rebuild the label before it is read.
            EngineHost.Step();
            Assert.Equal(Session.GetActiveMission(0), labels[0].CurrentMission);
            Assert.Equal("Collect <color=#4ED0FD>Coal</color> 0/10", labels[0].label.text);
            Assert.Equal(2, labels.Count(l => l.gameObject.activeSelf));

            // pages turn with the arrows; the tab button flips to the bestiary
            var missionPages = hud.Journal.GetComponentsInChildren<JournalCategory>(true)[0];
            Tap("<Keyboard>/rightArrow");
            // The right arrow moves the mission category to page 1; OnPageFlip is then called
            // directly to finish the turn.
            Assert.Equal(1, missionPages.CurrentPageIndex);
            hud.Journal.OnPageFlip();
            Tap("<Keyboard>/leftArrow");
            Assert.Equal(0, missionPages.CurrentPageIndex);
            hud.Journal.OnPageFlip();
            JournalTab[] tabs = hud.Journal.GetComponentsInChildren<JournalTab>(true);
            HostInput.PointerClick(tabs[1].gameObject);
            hud.Journal.OnPageFlip();
            // Clicking the second tab selects it, deselects the first, and makes the bestiary the
            // current category.
            Assert.True(tabs[1].Selected);
            Assert.False(tabs[0].Selected);
            Assert.Equal(JournalCategory.Category.bestiary, ((JournalCategory)Get(hud.Journal, "currentCategory")).CategoryType);
            Tap("<Keyboard>/rightArrow");
            hud.Journal.OnLeftPageRefresh();
            hud.Journal.OnRightPageRefresh();
            hud.Journal.OnPageFlip();
            // After turning a bestiary page and refreshing both sides, the slime's entry is no
            // longer shown.
            Assert.False(creatures[0].gameObject.activeSelf);
            Assert.Equal("-3-", Text(hud.Journal.GetComponentsInChildren<JournalCategory>(true)[1], "pageNumberRight"));

            // escape closes it
            Tap("<Keyboard>/escape");
            // Thirty steps pass after escape before the journal is no longer visible, which is
            // checked through Visible rather than Shown.
            EngineHost.Step(30);
            Assert.False(hud.Journal.Visible);
        }
    }
}
