/*
 * On wake, picks which reward containers to show, then disables itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone.Missions
{
	public class MissionRewardsArea : MonoBehaviour
	{
		[SerializeField]
		private Transform spot1;
		[SerializeField]
		private Transform spot2;
		[SerializeField]
		private Transform spot3;

		[SerializeField]
		private TreasureChest moneyBag;
		[SerializeField]
		private TreasureChest chestNormal;
		[SerializeField]
		private TreasureChest chestBig;

		private void Awake()
		{
			// Debug builds with the debug screen open show all three, whatever the results were.
			if (Debug.isDebugBuild && DebugScreen.Visible)
			{
				moneyBag.gameObject.SetActive(true);
				chestNormal.gameObject.SetActive(true);
				chestBig.gameObject.SetActive(true);
			}
			else
			{
				moneyBag.gameObject.SetActive(false);
				chestNormal.gameObject.SetActive(false);
				chestBig.gameObject.SetActive(false);

				if (Game.SessionData.survivedCave)
				{
					// The thresholds stack: 1 shows the money bag, 2 adds the normal chest, and 3
					// or more adds the big chest. A count of 0, or a cave that was not survived,
					// shows none.
					int amountMissionsCompletedForReward = Game.SessionData.EligibleMissionChallengeRewards;

					moneyBag.gameObject.SetActive(amountMissionsCompletedForReward >= 1);
					chestNormal.gameObject.SetActive(amountMissionsCompletedForReward >= 2);
					chestBig.gameObject.SetActive(amountMissionsCompletedForReward >= 3);

					// A money bag shown on its own moves to spot3.
					if (amountMissionsCompletedForReward == 1)
					{
						moneyBag.transform.position = spot3.position;
					}
				}
			}
			enabled = false;
		}
	}
}
