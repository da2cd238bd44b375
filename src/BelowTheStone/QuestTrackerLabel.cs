/*
 * Shows one tracked mission as a UI row. Setup binds a mission and resets the check mark and
 * crossout. Each frame, Update polls the mission for completion, shows and blinks the check mark
 * when it first completes, and grows the crossout fill over a quarter second. It then rebuilds the
 * label text and color through RefreshData. Clear unbinds the mission.
 */
using System.Text;
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class QuestTrackerLabel : MonoBehaviour
    {
        public TextMeshProUGUI label;
        public Transform checkMark;
        public Image crossoutImage;
        public Image icon;

        public Color colorNormal;
        public Color colorCompleted;
        
        /// <summary>
        /// Reused on every refresh; it is cleared before GenerateTrackerLabel appends to it.
        /// </summary>
        StringBuilder stringBuilder = new StringBuilder(128);
        
        TrackedMission missionData;
        public TrackedMission CurrentMission => missionData;
        /// <summary>
        /// Written by both Update and RefreshData.
        /// </summary>
        bool finished = false;
        float crossoutTimer = 0;

        void Start()
        {
            checkMark.gameObject.SetActive(false);
        }

        void Update()
        {
            // If the mission is already complete at Setup, RefreshData sets finished there, so
            // this check-mark branch is skipped while the crossout still animates from zero.
            if (!finished && missionData.MissionComplete)
            {
                finished = true;
                checkMark.gameObject.SetActive(true);
                
                TransformAnimator.PlayBlinkAnimation(checkMark, 3.5F, 0.075F);
            }

            if (finished && crossoutTimer < 1)
            {
                // Grows by 4 per second, so the fill goes from 0 to 1 in 0.25 s. It is clamped at
                // 1, which also stops this branch.
                crossoutTimer += Time.deltaTime * 4;

                if (crossoutTimer >= 1)
                {
                    crossoutTimer = 1;
                }
                
                crossoutImage.fillAmount = crossoutTimer;
            }

            RefreshData();
        }

        public void Clear()
        {
            missionData = null;
        }

        public void Setup(TrackedMission mission)
        {
            missionData = mission;
            
            // The completion state is not reset here; RefreshData derives it from the mission.
            crossoutTimer = 0;
            checkMark.gameObject.SetActive(false);
            crossoutImage.fillAmount = 0;
            icon.sprite = mission.MissionInfo.GetMissionIcon();
            
            RefreshData();
        }

        void RefreshData()
        {
            // After Clear, the label keeps its last text and color.
            if (missionData == null) return;
            
            // The local copy is written back to the field so Update sees the same value.
            bool finished = missionData.MissionComplete;
            this.finished = finished;
            label.color = finished ? colorCompleted : colorNormal;
            
            stringBuilder.Clear();
            missionData.MissionInfo.GenerateTrackerLabel(stringBuilder);
            label.text = stringBuilder.ToString();
        }
    }
}
