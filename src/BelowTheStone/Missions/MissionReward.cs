/*
 * Empty reward type; MissionInfo keeps a read-only list of these.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace BelowTheStone.Missions
{
    public class MissionReward
    {
    }
}
