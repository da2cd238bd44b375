using BelowTheStone.Ai;
using BelowTheStone.Crafting;
using BelowTheStone.InventorySystem;
using Tommy;
using UnityEngine;

namespace BelowTheStone.Missions
{
    /// <summary>
    /// Describes a kind of mission by its id, display name and info text. Missions are currently
    /// broken into three categories: Collect, Fight and Mine.
    /// A Collect mission orders the player to gather X amount of an item
    /// A Fight mission orders the players to kill X amount of a creature type
    /// A Mine mission orders the player to mine X amount of an ore type
    /// </summary>
    public class MissionType
    {
        public string missionNameID;
        public string displayName;
        public string missionInfo;
    }
}
