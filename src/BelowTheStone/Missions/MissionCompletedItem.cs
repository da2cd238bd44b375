/*
 * Shows one mission's end-of-run result. Setup fills the row from a TrackedMission, and SetEmpty
 * turns the row into a dashed placeholder with no target. OnEnable then plays a completed, failed
 * or empty sound depending on which of the two ran last, so the row has to be filled before it is
 * enabled for the sound to match.
 */
using BelowTheStone.Missions;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone.Missions
{
	public class MissionCompletedItem : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI labelMissionName;

		[SerializeField]
		private Image imageCrossout;

		[SerializeField]
		private TextMeshProUGUI labelGold;

		[SerializeField]
		private RectTransform goldRewardPanel;

		[SerializeField]
		private RectTransform[] rewards;

		[Header("Colors")]
		[SerializeField]
		private Color colorLabelNormal = Color.white;

		[SerializeField]
		private Color colorLabelFailed = Color.white;

		[SerializeField]
		private AudioClip soundCompleted;

		[SerializeField]
		private AudioClip soundFailed;

		[SerializeField]
		private AudioClip soundEmpty;

		[SerializeField]
		private CanvasGroup canvasGroup;

		private TrackedMission targetMission;

		public TrackedMission TargetMission => targetMission;

		private void OnEnable()
		{
			// targetMission is null after SetEmpty or before any Setup, and that case selects the
			// empty sound.
			if (targetMission != null)
			{
				SoundPlayer.PlaySound((!targetMission.MissionComplete) ? soundFailed : soundCompleted, SoundPlayer.ChannelType.ui, 1f, 1f);
			}
			else
			{
				SoundPlayer.PlaySound(soundEmpty, SoundPlayer.ChannelType.ui, 1f, 1f);
			}
		}

		public void SetEmpty()
		{
			labelMissionName.text = "-------------";
			labelMissionName.color = colorLabelFailed;
			goldRewardPanel.gameObject.SetActive(value: false);
			for (int i = 0; i < rewards.Length; i++)
			{
				rewards[i].gameObject.SetActive(value: false);
			}
			targetMission = null;
		}

		public void Setup(TrackedMission missionData)
		{
			// Setup resets the alpha to 1, while SetEmpty leaves the canvas group untouched.
			canvasGroup.alpha = 1f;
			targetMission = missionData;
			for (int i = 0; i < rewards.Length; i++)
			{
				rewards[i].gameObject.SetActive(value: false);
			}

			labelMissionName.text = missionData.MissionInfo.GenerateMissionTitle();
			// The crossout marks failed missions. The gold panel appears only for completed
			// missions with a positive reward, so a reward of 0 stays hidden even on success.
			imageCrossout.gameObject.SetActive(!missionData.MissionComplete);
			goldRewardPanel.gameObject.SetActive(missionData.MissionInfo.GoldReward > 0 && missionData.MissionComplete);

			if (!missionData.MissionComplete)
			{
				labelMissionName.color = colorLabelFailed;
				labelGold.gameObject.SetActive(false);
			}

			// Failed missions stop here, keeping the failed label color and the hidden gold label.
			if (!missionData.MissionComplete)
			{
				return;
			}
			labelMissionName.color = colorLabelNormal;
			// For example, a GoldReward of 50 shows "+50".
			labelGold.text = $"+{missionData.MissionInfo.GoldReward}";
			labelGold.gameObject.SetActive(true);
		}
	}
}
