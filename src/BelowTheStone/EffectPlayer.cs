/*
 * Plays a sound effect group on the effect channel and, if enabled, shakes the camera with
 * ease-out, either from Start when playOnAwake is set or whenever Play is called.
 */
using UnityEngine;

namespace BelowTheStone
{
	public class EffectPlayer : MonoBehaviour
	{

		[Header( "Audio" )]
		public SoundEffectGroup soundToPlay;

		[Header( "Camera Shake" )]
		public bool useCameraShake;

		public bool playOnAwake = true;

		public float cameraShakeStrength = 0.1f;

		public float cameraShakeDuration = 1f;

		/// <summary>
		/// Passed to CameraShake.Shake as the interval argument, between strength and duration.
		/// </summary>
		public float cameraShakeInterval = 40;

		// Start is called before the first frame update
		void Start()
		{
			if ( playOnAwake )
				Play();
		}

		public void Play()
		{
			SoundPlayer.PlaySound( soundToPlay, SoundPlayer.ChannelType.effect );

			if ( useCameraShake )
				CameraShake.Shake( cameraShakeStrength, cameraShakeInterval, cameraShakeDuration, CameraShake.ShakeInfo.Easing.easeOut );
		}
	}
}
