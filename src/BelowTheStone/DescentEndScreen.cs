/*
 * Runs the end-of-descent summary. Show resets the panel, fills one row per active mission,
 * credits each completed mission's gold to the bank at once and plays the "show" animation, while
 * the gold label starts from the old bank value. OnUpdateMoneyVisualiser then steps through the
 * rows and adds each completed reward to the displayed total. OnIntroPlayed either goes straight
 * to the return button or starts the timed reveal, in which Update shows three challenge reward
 * slots one by one and then the return button. Confirm or LeaveCave then exits.
 */
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;

namespace BelowTheStone
{
	public class DescentEndScreen : MonoBehaviour
	{
		[SerializeField]
		private MissionCompletedItem[] missionItems;

		[SerializeField]
		private DescentRewardItem[] rewardItems;

		[SerializeField]
		private TextMeshProUGUI goldVisualizerLable;

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private AudioClip soundShow;

		[SerializeField]
		private AudioClip soundRewardShow;

		[SerializeField]
		private AudioClip soundRewardShowFailed;

		[SerializeField]
		private AudioClip soundRewardTitleShow;

		[SerializeField]
		private AudioClip soundGoldIncreased;

		[SerializeField]
		private AudioClip soundSeparator;

		[SerializeField]
		private AudioClip soundButtonShow;

		[SerializeField]
		private RectTransform buttonReturn;

		[SerializeField]
		private RectTransform challengeRewardsLabel;

		[SerializeField]
		private RectTransform rewardsPanel;

		[SerializeField]
		private float rewardsShowInterval = 1f;

		private const float uiSoundsVolume = 0.2f;

		private bool showingRewards;
		/// <summary>
		/// Count of challenge reward slots already revealed; Update reveals indices 0 to 2, so
		/// rewardItems needs at least three entries.
		/// </summary>
		private int bonusRewardsShown;

		/// <summary>
		/// Index of the row OnUpdateMoneyVisualiser reads next; each call moves it forward by one.
		/// </summary>
		private int missionsShown;

		private float rewardsShowTimer;

		/// <summary>
		/// Gold shown on the label, kept apart from the bank value so the total can count up while
		/// the bank already holds the rewards.
		/// </summary>
		private int goldAnimationValue;

		public void Show()
		{
			missionsShown = 0;

			// Read before the mission rewards are added at the end of Show, so the label starts at
			// the old balance.
			goldAnimationValue = Game.SessionData.BankGold;
			goldVisualizerLable.text = $"{goldAnimationValue} Gold";

			bonusRewardsShown = 0;
			showingRewards = false;
			// Starting at half the interval means the first reward appears after half an interval
			// instead of a full one.
			rewardsShowTimer = rewardsShowInterval * 0.5f;

			foreach( DescentRewardItem item in rewardItems )
				item.Hide();

			foreach( MissionCompletedItem missionItem in missionItems )
			{
				missionItem.SetEmpty();
				missionItem.gameObject.SetActive( false );
			}

			for( int i = 0; i < GameDefines.MaxMissions; i++ )
			{
				bool missionAssigned = i < Game.SessionData.TotalActiveMissions;

				// Missions beyond the number of rows get no row but are still paid below.
				if ( i <= missionItems.Length - 1 )
				{
					if ( missionAssigned )
					{
						missionItems[i].gameObject.SetActive( true );
						missionItems[i].Setup( Game.SessionData.GetActiveMission( i ) );
					}
				}
			}

			gameObject.SetActive( true );

			animator.Play( "show" );

			MasterUI.HideAll();

			SoundPlayer.PlaySound( soundShow, SoundPlayer.ChannelType.ui, uiSoundsVolume );

			// Gold goes to the bank here and at once, apart from the label animation.
			if ( Game.SessionData.AnyMissionsFinished )
			{
				for( int i = 0; i < Game.SessionData.TotalActiveMissions; i++ )
				{
					TrackedMission m = Game.SessionData.GetActiveMission( i );
					if ( m.MissionComplete )
						GameUtil.AddBankGold( m.MissionInfo.GoldReward );
				}
			}
		}

		public void OnSeparatorShown()
		{
			if ( Game.SessionData.EligibleMissionChallengeRewards > 0 )
				SoundPlayer.PlaySound( soundSeparator, SoundPlayer.ChannelType.ui, uiSoundsVolume );
		}

		public void OnIntroPlayed()
		{
			// EligibleMissionChallengeRewards is zero unless at least two missions were completed.
			if ( Game.SessionData.EligibleMissionChallengeRewards == 0 )
			{
				rewardsPanel.gameObject.SetActive( false );
				ShowReturnButton();
			}
			else
			{
				SoundPlayer.PlaySound( soundRewardTitleShow, SoundPlayer.ChannelType.ui, uiSoundsVolume );
				challengeRewardsLabel.gameObject.SetActive( true );

				showingRewards = true;
			}
		}

		public void OnUpdateMoneyVisualiser()
		{
			// A row whose mission did not complete leaves the total unchanged but still advances
			// the index.
			if ( missionItems[missionsShown].TargetMission.MissionComplete )
			{
				SoundPlayer.PlaySound( soundGoldIncreased, SoundPlayer.ChannelType.ui, uiSoundsVolume );

				goldAnimationValue += missionItems[missionsShown].TargetMission.MissionInfo.GoldReward;
			}

			goldVisualizerLable.text = $"{goldAnimationValue} Gold";

			missionsShown++;
		}

		private void ShowReturnButton()
		{
			buttonReturn.gameObject.SetActive( true );

			TransformAnimator.PlayBlinkAnimation( buttonReturn, 3f, uiSoundsVolume );

			SoundPlayer.PlaySound( soundButtonShow, SoundPlayer.ChannelType.ui, uiSoundsVolume );
		}

		private void Update()
		{
			if ( showingRewards )
			{
				rewardsShowTimer += Time.deltaTime;

				if ( rewardsShowTimer > rewardsShowInterval )
				{
					// Exactly three slots are revealed whatever the eligible count, and one more
					// interval passes after the third before the return button appears.
					if ( bonusRewardsShown >= 3 )
					{
						showingRewards = false;
						ShowReturnButton();
						return;
					}
					else
					{
						//ensure to hide the reward
						rewardItems[bonusRewardsShown].gameObject.SetActive( false );

						// Slot n succeeds when n+1 is within the eligible count: with 2 eligible,
						// the first two slots succeed and the third fails.
						bool success = bonusRewardsShown + 1 <= Game.SessionData.EligibleMissionChallengeRewards;

						rewardItems[bonusRewardsShown].Show( success );
						bonusRewardsShown++;

						rewardsShowTimer = 0f;

						// Volume and pitch rise with each reveal: the first plays at volume 0.3
						// and pitch 1.0, the third at 0.5 and 1.2.
						SoundPlayer.PlaySound( success ? soundRewardShow : soundRewardShowFailed, SoundPlayer.ChannelType.ui, uiSoundsVolume + 0.1f * bonusRewardsShown, 0.9f + 0.1f * bonusRewardsShown );
					}
				}
			}

			// Confirm only leaves the cave once the return button is active.
			if ( buttonReturn.gameObject.activeInHierarchy && BelowTheStoneMainLogic.UIActions.Confirm.WasPerformedThisFrame() )
			{
				LeaveCave();
			}
		}

		public void LeaveCave()
		{
			StartCoroutine( BelowTheStoneMainLogic.LeaveCave() );
		}
	}
}
