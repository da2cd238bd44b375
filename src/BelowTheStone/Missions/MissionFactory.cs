/*
 * Builds random missions from three fixed types: collect an item, kill a creature, or mine an ore.
 * PopulateMissionInfoList clears a list and fills it one mission at a time. It passes the growing
 * list back into GenerateRandomMission, so each draw can skip types already used three times and
 * collect or kill targets already taken. The other helpers wrap missions in TrackedMission objects
 * and pull out the icon, goal and title the foreman board displays.
 */
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.Databases;

namespace BelowTheStone.Missions
{
    /// <summary>
    /// This is a utility class that handles mission generation. Mission types are able to be extended
    /// through code to add more types as desired. Missions must have the name of the mission type, the Sprite shown
    /// in the UI, the goal of the mission shown in the UI, the mission condition tag and whatever other data is needed 
    /// to identify completion. 
    /// </summary>
    public static class MissionFactory
    {
        /// <summary>
        /// Each missionNameID must match a case label in GenerateRandomMission's switch. An ID
        /// without a case logs an error and produces null.
        /// </summary>
        private static MissionType[] missionTypes = new MissionType[]
        {
            new MissionType{missionNameID = "collect", displayName="Collect Item", missionInfo="You must collect a certain amount of items for the kingdom."},
            new MissionType{missionNameID = "kill", displayName="Bounty Hunt (kill creature)", missionInfo = "You must kill a certain amount of monsters to make the caves safer for other dwarves."},
            new MissionType{missionNameID = "mine", displayName="Mine Ore", missionInfo = "You must mine a certain amount of ore walls for the kingdom."},
        };

        /// <summary>
        /// Generates a random kill, collect, or mine mission
        /// </summary>
        public static MissionInfo GenerateRandomMission(List<MissionInfo> missionList)
        {
            MissionType mType;

            int tries = 0;

            // don't add duplicate missions
            do
            {
                // The type is redrawn while the list already holds three or more missions of it.
                // Example: with three collect missions listed, drawing collect is rejected and the
                // loop draws again.
                mType = missionTypes[Random.Range(0, MissionFactory.missionTypes.Length)];
                // tries counts the existing missions of the drawn type and starts from zero on
                // every draw.
                tries = 0;

                for (int i = 0; i < missionList.Count; i++)
                {
                    if (missionList[i].MissionType.missionNameID == mType.missionNameID)
                    {
                        tries++;
                    }
                }
            }
            while (tries >= 3);

            MissionInfo returnMInfo = null;

            switch (mType.missionNameID)
            {
                default:
                    Debug.LogError("Unidentified mission type [" + mType.missionNameID + "]");
                    break;
                case "collect":
                    //pick an item to collect
                    ItemType[] itemsForReward = new ItemType[]
                    {
                        ItemDB.GetItem("fossil_item"),
                        ItemDB.GetItem("coal"),
                        ItemDB.GetItem("tin_ore"),
                        ItemDB.GetItem("gloweed"),
                        ItemDB.GetItem("corbomyte_ore"),
                        ItemDB.GetItem("prismium_ore"),
                        ItemDB.GetItem("rosalite_ore")
                    };

                    // This base goal of 5 to 10 is kept for fossil, coal and tin; the other items
                    // override it below.
                    int difficulty = Rand.RangeInc(5, 10);
                    ItemType itemToCollect;
                    bool chooseAgain = false;

                    do
                    {
                        // Items are redrawn until the chosen one is not already the target of a
                        // collect mission in the list.
                        itemToCollect = Rand.Pick(itemsForReward);
                        Debug.Log("Trying to make a collect mission for " + itemToCollect.NameID);
                        bool isDuplicate = false;
                        foreach (MissionInfo mInfo in missionList)
                        {
                            if (mInfo is CollectMissionInfo && ((CollectMissionInfo)mInfo).ItemToCollect == itemToCollect)
                            {
                                isDuplicate = true;
                            }
                        }
                        if (!isDuplicate)
                        {
                            chooseAgain = true;
                        }
                    } while (!chooseAgain);
                    
                    // Rarer items get larger goals. Example: rosalite drawing 30 with a gold
                    // multiplier of 3 pays 90 gold.
                    if(itemToCollect.NameID.Equals("corbomyte_ore"))
                    {
                        difficulty = Rand.RangeInc(15, 20);
                    }
                    else if(itemToCollect.NameID.Equals("prismium_ore"))
                    {
                        difficulty = Rand.RangeInc(20, 25);
                    }
                    else if(itemToCollect.NameID.Equals("rosalite_ore"))
                    {
                        difficulty = Rand.RangeInc(25, 35);
                    }
                    else if(itemToCollect.NameID.Equals("gloweed"))
                    {
                        difficulty = Rand.RangeInc(10, 15);
                    }
                    // Gold is a multiplier of 2 to 4 times the goal, so larger goals pay
                    // proportionally more.
                    returnMInfo = new CollectMissionInfo(itemToCollect, difficulty)
                    {
                        MissionType = mType,
                        GoldReward = Rand.RangeInc(2, 4) * difficulty
                    };
                    break;
                case "kill":

                    EntityType[] mobsForReward = new EntityType[]
                    {
                        Entities.GetEntity("green_slime_small"),
                        Entities.GetEntity("green_slime_medium"),
                        Entities.GetEntity("bat")
                    };

                    int difficulty_kill = Rand.RangeInc(5, 10);

                    EntityType entity;
                    // Caps the creature draws at 100. If every draw is a duplicate, the last
                    // creature drawn is used anyway.
                    int count_kill = 100;
                    bool chooseAgain_kill = false;

                    do
                    {
                        entity = Rand.Pick(mobsForReward);
                        Debug.Log("Trying to make a kill mission for " + entity.NameID);
                        bool isDuplicate = false;
                        foreach (MissionInfo mInfo in missionList)
                        {
                            if (mInfo is KillMissionInfo && ((KillMissionInfo)mInfo).EntityToKill == entity)
                            {
                                isDuplicate = true;
                            }
                        }
                        if (!isDuplicate)
                        {
                            chooseAgain_kill = true;
                        }
                        count_kill--;

                    } while (!chooseAgain_kill && count_kill > 0);
                    // Kill missions pay a multiplier of 3 to 5 per kill in the goal.
                    returnMInfo = new KillMissionInfo(entity, difficulty_kill)
                    {
                        MissionType = mType,
                        GoldReward = Rand.RangeInc(3, 5) * difficulty_kill
                    };
                    break;
                case "mine":
                    OreType[] minesForReward = new OreType[]
                    {
                        Ores.GetOre("coal_ore"),
                        Ores.GetOre("fossil_ore"),
                        Ores.GetOre("tin_ore")
                    };

                    int difficultyMine = Rand.RangeInc(5, 10);
                    
                    // Mine missions skip the duplicate check, so the same ore can appear in
                    // several missions.
                    returnMInfo = new MineMissionInfo(Rand.Pick(minesForReward), difficultyMine)
                    {
                        MissionType = mType,
                        GoldReward = Rand.RangeInc(3, 4) * difficultyMine
                    };
                    
                    break;
            }

            return returnMInfo;
        }

        /// <summary>
        /// Fills the list with the given number of random missions
        /// </summary>
        public static void PopulateMissionInfoList(List<MissionInfo> missionList, int totalMissions)
        {
            // Any existing entries are discarded before generating.
            missionList.Clear();

            for(int i = 0; i < totalMissions; i++)
            {
                // Passing the list built so far lets each new mission be checked against the
                // earlier ones.
                var mInfo = MissionFactory.GenerateRandomMission(missionList);
                missionList.Add(mInfo);

            }
        }

        /// <summary>
        /// Appends one TrackedMission per entry, in list order, without clearing caveMissions
        /// first.
        /// </summary>
        public static void GenerateTrackedMissionsFromMissionInfoList(List<MissionInfo> missionList, List<TrackedMission> caveMissions)
        {
            foreach(MissionInfo mInfo in missionList)
            {
                TrackedMission tMission = new TrackedMission(mInfo);
                caveMissions.Add(tMission);
            }
        }

        // helper method to set items correctly in the UI
        public static (Sprite missionIcon, int goal, string displayTitle) GenerateDisplayDataForForemanUI(MissionInfo mInfo)
        {
            Sprite sprite = mInfo.GetMissionIcon();
            int missionGoal;
            string missionTitle = mInfo.GenerateMissionTitle();

            // The goal is chosen by the mission's runtime subtype.
            switch (mInfo)
            {
                case CollectMissionInfo cInfo:
                    missionGoal = cInfo.CollectGoal;
                    break;
                case KillMissionInfo kInfo:
                    missionGoal = kInfo.KillGoal;
                    break;
                case MineMissionInfo mine:
                    missionGoal = mine.MineGoal;
                    break;
                default:
                    // An unknown subtype gets a goal of 0 and logs an error; its icon and title
                    // are still returned.
                    missionGoal = 0;
                    Debug.LogError("Mission Type Info Not Defined [" + mInfo.MissionType.missionNameID + "]");
                    break;
            }

            return (sprite, missionGoal, missionTitle);
        }
    }

}
