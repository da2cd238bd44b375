/*
 * Static handlers that QuestTracker registers for creature deaths, player item pickups and player
 * mining. Each one walks the session's current missions in order, credits only the first
 * unfinished mission whose target matches, and then stops.
 */
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone.Missions
{
    public static class MissionLogics
    {
        public static void HandleCreatureKilled(CreatureObject creatureThatDied)
        {
            for (int i = 0; i < Game.SessionData.CurrentMissions.Count; ++i)
            {
                var mission = Game.SessionData.CurrentMissions[i];

                // MissionComplete changes only when CheckMissionStatus runs, so a mission that
                // reached its goal this frame still matches until that check happens.
                if (mission.MissionInfo is KillMissionInfo killMission &&
                    killMission.EntityToKill == creatureThatDied.EntityType &&
                    !mission.MissionComplete)
                {
                    ++killMission.CurrentKilled;
                    break;
                }
            }
        }

        public static void HandlePlayerPickedUpItem(ItemDropEntity itemPickedUp)
        {
            for (int i = 0; i < Game.SessionData.CurrentMissions.Count; ++i)
            {
                var mission = Game.SessionData.CurrentMissions[i];

                if (mission.MissionInfo is CollectMissionInfo collectMission &&
                    collectMission.ItemToCollect == itemPickedUp.ItemStack.ItemType &&
                    !mission.MissionComplete)
                {
                    // Takes only what the mission still needs. For example, with a goal of 10, 7
                    // collected and a stack of 5, it requests 3 of the 5.
                    int itemsNeededToFinishMission = collectMission.CollectGoal - collectMission.CurrentCollected;
                    int itemsToTake = Mathf.Min(itemsNeededToFinishMission, itemPickedUp.ItemStack.StackSize);

                    ItemStack itemsTaken = itemPickedUp.TakeSomeItems(PlayerObject.Client.gameObject, itemsToTake);

                    // Runs before the counter rises; the effect finds its label by mission, not by
                    // the index i.
                    QuestTracker.CreateAnimatedItemUIEffect(i, itemPickedUp, itemsTaken, collectMission);

                    // Credits itemsToTake, not the size of the stack that TakeSomeItems returns.
                    collectMission.CurrentCollected += itemsToTake;
                    break;
                }
            }
        }

        public static void HandlePlayerMinedWall(BlockTileData wallMined)
        {
            for (int i = 0; i < Game.SessionData.CurrentMissions.Count; ++i)
            {
                var mission = Game.SessionData.CurrentMissions[i];

                if (mission.MissionInfo is MineMissionInfo mineMission &&
                    mineMission.OreToMine == wallMined.BlockState.OreData &&
                    !mission.MissionComplete)
                {
                    ++mineMission.CurrentMined;
                    break;
                }
            }
        }
    }
}
