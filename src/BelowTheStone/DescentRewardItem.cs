/*
 * Reward display item: Hide only fades it out, while Show makes it visible and styles it as earned
 * or crossed out, with an animation only for earned rewards and a sound either way.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BelowTheStone
{
	public class DescentRewardItem : MonoBehaviour
	{  
		[SerializeField]
		Image background;

		[SerializeField]
		Image icon;

		[SerializeField]
		Material disabledMaterial;

		[SerializeField]
		Image crossoutImage;

		[SerializeField]
		Color backgroundAvailable;

		[SerializeField]
		Color backgroundNotAvailable;

		[SerializeField]
		AudioClip showSound;

		[SerializeField]
		CanvasGroup canvasGroup;

		[SerializeField]
		Animator animator;
	
		void Start ()
		{
		
		}
	
		void Update ()
		{
		
		}

		public void Hide ()
		{
			canvasGroup.alpha = 0;
		}

		public void Show (bool rewardAvailable)
		{
			canvasGroup.alpha = 1;
			gameObject.SetActive (true);
			crossoutImage.gameObject.SetActive (!rewardAvailable);
			// A null material makes the icon render with the default UI material; only unavailable
			// rewards get the disabled look.
			icon.material = (rewardAvailable) ? null : disabledMaterial;
			background.color = (rewardAvailable) ? backgroundAvailable : backgroundNotAvailable;

			if (rewardAvailable) {
				animator.Play ("show");
			}

            SoundPlayer.PlaySound(showSound, SoundPlayer.ChannelType.ui, 1f, 1f);
		}
	}
}
