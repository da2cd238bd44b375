/*
 * Drives the quest tracker HUD. The scene's tracker stores itself as a static singleton, collects
 * its child labels (inactive ones included) as a fixed pool, and hooks MissionLogics into the
 * death, pickup and mining events for its lifetime. Start binds a label to each active mission.
 * Each frame it latches mission completion while in the cave, raises OnMissionQuotaReached when
 * the first mission finishes, and reveals the escape-pod button. The static methods all go through
 * the singleton, so Awake must have run before they are called.
 */
using System;
using System.Collections.Generic;
using BelowTheStone;
using BelowTheStone.Ai;
using BelowTheStone.LevelSystem;
using BelowTheStone.Missions;
using UnityEngine;

namespace BelowTheStone.Missions
{
    public class QuestTracker : MonoBehaviour
    {
        private static QuestTracker instance;
        private List<QuestTrackerLabel> activeQuestTrackerLabels = new(8);
        /// <summary>
        /// An active label GameObject means the label is in use; inactive ones are free.
        /// </summary>
        private QuestTrackerLabel[] questTrackerLabelPool;

        [SerializeField]
        private SummonEscapePodButton escapePodSummonButton;

        /// <summary>
        /// Static, so subscribers stay attached across tracker instances until they remove
        /// themselves.
        /// </summary>
        public static event Action OnMissionQuotaReached;
        private bool isMissionQuotaReached;

        private void Awake()
        {
            instance = this;
            questTrackerLabelPool = GetComponentsInChildren<QuestTrackerLabel>(true);

            GameEvents.OnCreatureDeath.Register(MissionLogics.HandleCreatureKilled);
            GameEvents.OnItemPickedUpByPlayer.Register(MissionLogics.HandlePlayerPickedUpItem);
            GameEvents.OnPlayerMined.Register(MissionLogics.HandlePlayerMinedWall);
        }

        private void OnDestroy()
        {
            GameEvents.OnCreatureDeath.Unregister(MissionLogics.HandleCreatureKilled);
            GameEvents.OnItemPickedUpByPlayer.Unregister(MissionLogics.HandlePlayerPickedUpItem);
            GameEvents.OnPlayerMined.Unregister(MissionLogics.HandlePlayerMinedWall);
        }

        private void Start()
        {
            for (int i = 0; i < Game.SessionData.TotalActiveMissions; ++i)
            {
                TrackQuest(Game.SessionData.GetActiveMission(i), track: true);
            }
        }

        private void Update()
        {
            // Update Mission Complete now
            if (BelowTheStoneMainLogic.CurrentGameState == GameState.Type.cave)
            {
                for (int i = 0; i < Game.SessionData.TotalActiveMissions; ++i)
                {
                    TrackedMission mission = Game.SessionData.GetActiveMission(i);

                    // Only unfinished missions are checked, because completion latches inside
                    // TrackedMission.
                    if (!mission.MissionComplete)
                        mission.CheckMissionStatus();
                }
            }

            // Fires once, on the false-to-true edge; if a mission is already finished, the first
            // Update raises it.
            if (!isMissionQuotaReached && Game.SessionData.AnyMissionsFinished)
                OnMissionQuotaReached?.Invoke();
            isMissionQuotaReached = Game.SessionData.AnyMissionsFinished;

            // Checked only while the button is hidden, so this code shows the button but never
            // hides it again.
            if (escapePodSummonButton != null && Game.SessionData.AnyMissionsFinished && !escapePodSummonButton.gameObject.activeSelf)
            {
                bool shouldEnable = !escapePodSummonButton.Pressed
                    && BelowTheStoneMainLogic.CurrentGameState == GameState.Type.cave;

                escapePodSummonButton.gameObject.SetActive(shouldEnable);
            }
        }

        public static void ResetAll()
        {
            // Frees every label but leaves the missions and the event hooks in place.
            instance.activeQuestTrackerLabels.Clear();

            foreach (QuestTrackerLabel queryLabel in instance.questTrackerLabelPool)
            {
                queryLabel.Clear();
                queryLabel.gameObject.SetActive(false);
            }
        }

        public static void TrackQuest(TrackedMission mission, bool track)
        {
            QuestTrackerLabel queryLabel = null;

            foreach (var label in instance.questTrackerLabelPool)
            {
                if (label.CurrentMission == mission)
                {
                    queryLabel = label;
                    break;
                }
            }

            // Untracking returns the label to the pool; untracking a mission that has no label
            // does nothing.
            if (!track && queryLabel != null)
            {
                queryLabel.Clear();
                queryLabel.gameObject.SetActive(false);
                instance.activeQuestTrackerLabels.Remove(queryLabel);
            }

            // Tracking a mission that already has a label does nothing, so no duplicates are
            // created.
            if (track && queryLabel == null)
            {
                queryLabel = instance.GetFreeLabel();

                // When the pool is exhausted, the mission simply gets no label.
                if (queryLabel == null)
                    return;

                queryLabel.gameObject.SetActive(true);
                queryLabel.Setup(mission);
                instance.activeQuestTrackerLabels.Add(queryLabel);
            }
        }

        public static void CreateAnimatedItemUIEffect(int missionIndex, ItemDropEntity itemPickedUp, BelowTheStone.InventorySystem.ItemStack itemTaken, CollectMissionInfo collectMission)
        {
            // Converts the drop's world position to screen space with the main camera.
            Vector2 worldPosition = Camera.main.WorldToScreenPoint(itemPickedUp.ObjectPosition());

            // the label tracking this mission (labels follow the tracking order, not the mission index)
            QuestTrackerLabel label = instance.activeQuestTrackerLabels.Find(l => l.CurrentMission?.MissionInfo == collectMission);
            if (label == null)
                return;

            Vector2 targetPosition = label.icon.rectTransform.position;

            AnimatedItemUIController.CreateAnimatedItem(itemTaken.ItemType.InventorySprite, worldPosition, targetPosition);
        }

        private QuestTrackerLabel GetFreeLabel()
        {
            foreach (QuestTrackerLabel queryLabel in instance.questTrackerLabelPool)
            {
                // Returns the first inactive label in pool order, which follows the child order.
                if (!queryLabel.gameObject.activeSelf)
                    return queryLabel;
            }

            return null;
        }
    }
}
