/*
 * Shows one tracked mission in the journal. Its label, progress bar, counter text and icon are
 * filled once when Setup is called, and the tracking toggle is passed on to the quest tracker.
 */
using BelowTheStone.Missions;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class JournalMissionEntry : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI labelMissionName;
        [SerializeField] private TextMeshProUGUI labelCounter;
        [SerializeField] private Image icon;
        [SerializeField] private Color colorProgress;
        [SerializeField] private Color colorCompleted;
        [SerializeField] private Image progressBar;

        /// <summary>
        /// Reused for every label, so building the text does not create a new builder each time.
        /// </summary>
        private StringBuilder stringBuilder = new StringBuilder(128);

        private TrackedMission targetMission;

        private void Start()
        {

        }

        private void Update()
        {

        }

        public void Setup(TrackedMission mission)
        {
            targetMission = mission;
            UpdateUI();
        }

        private void UpdateUI()
        {
            // An entry with no mission keeps whatever it showed before.
            if (targetMission == null) { return; }

            stringBuilder.Clear();
            targetMission.MissionInfo.GenerateTrackerLabel(stringBuilder);

            labelMissionName.text = stringBuilder.ToString();

            bool isComplete = targetMission.MissionComplete;
            progressBar.fillAmount = targetMission.OverallProgress;
            // The P format shows the fraction as a percentage with two decimals; e.g. 0.5 shows as
            // fifty percent, with spacing and sign set by the current culture.
            labelCounter.text = isComplete ? "Completed" : string.Format("{0:P}", targetMission.OverallProgress);
            progressBar.color = isComplete ? colorCompleted : colorProgress;
            icon.sprite = targetMission.MissionInfo.GetMissionIcon();
        }

        public void OnTrackingSet(bool tracking)
        {
            QuestTracker.TrackQuest(targetMission, tracking);
        }
    }
}
