/*
 * Pairs a MissionInfo with a completion flag that latches. CheckMissionStatus asks the info only
 * until it first reports done; after that the flag stays true even if the counters drop, and
 * SetComplete forces it on directly.
 */
using BelowTheStone.InventorySystem;
using UnityEngine;

namespace BelowTheStone.Missions
{
    public class TrackedMission
    {
        private MissionInfo missionInfo;
        private bool missionComplete;

        public float OverallProgress => missionInfo.MissionProgress();
        public bool MissionComplete => missionComplete;
        public MissionInfo MissionInfo { get => missionInfo; set => missionInfo = value; }

        public TrackedMission(MissionInfo missionInfo)
        {
            this.missionInfo = missionInfo;
            missionComplete = false;
        }

        public bool CheckMissionStatus()
        {
            if (missionComplete)
                return missionComplete;

            missionComplete = missionInfo.IsMissionCompleted();
            return missionComplete;
        }

        public void SetComplete() => missionComplete = true;
    }
}
