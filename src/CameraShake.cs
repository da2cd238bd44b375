/*
 * Sums several camera shakes into one 2D offset that CameraController adds to its position. Shakes
 * start through static methods on the single live instance and each takes one of ten reusable
 * ShakeData slots. Timed shakes count down and fade along an easing curve, while controlled shakes
 * ramp in and hold until EndShake turns them into a fade-out. Each active slot samples a shared
 * noise curve scaled by its strength, and the component disables itself whenever no slot is
 * active.
 */
using System;

using UnityEngine;

public class CameraShake : MonoBehaviour
{
	#region static
	/// <summary>
	/// Set by the latest Awake and cleared on destroy; while it is null, the static methods return
	/// null.
	/// </summary>
	static CameraShake instance;

	[Serializable]
	public class ShakeInfo
	{
		public enum Easing { easeIn, easeOut, sustained, hold }

		public Easing easing = Easing.easeOut;
		public float strength = 0.1f;
		public float frequence = 0.05f;
		public float duration = 0.5f;
	}

	public class ShakeData
	{
		public float time = -1;
		public float strength = -1;
		public float frequency = -1;
		public float duration = -1;
		public CameraShake.ShakeInfo.Easing easing = CameraShake.ShakeInfo.Easing.easeOut;
		public bool hold = false;

		/// <summary>
		/// A hold shake stays active until EndShake clears hold; any other shake is active while
		/// its remaining time is above zero.
		/// </summary>
		public bool ShakeActive => easing == ShakeInfo.Easing.hold ? hold : time > 0;

		/// <summary>
		/// Affects only hold shakes: it turns them into an ease-out shake whose fade lasts the
		/// fadeTime given to ControlledShake. On a timed shake it does nothing.
		/// </summary>
		public void EndShake()
		{
			if (hold)
			{
				this.hold = false;
				easing = ShakeInfo.Easing.easeOut;
				time = duration;
			}
		}
	}
	#endregion

	[SerializeField] private AnimationCurve strengthEaseOutCurve = AnimationCurve.Linear(0, 1, 1, 0);
	[SerializeField] private AnimationCurve strengthEaseInCurve = AnimationCurve.Linear(0, 1, 1, 0);
	[SerializeField] private AnimationCurve strengthSustainedCurve = AnimationCurve.Linear(0, 1, 1, 0);
	[SerializeField] private AnimationCurve shakeNoise;
	private float shakeNoiseLastKeyframeTime;
	private Vector2 currentShakeValue = Vector3.zero;

	public Vector2 ShakeValue { get => currentShakeValue; private set { } }

	private ShakeData[] shakeData = new ShakeData[10];

	private void Awake()
	{
		instance = this;
		for (int i = 0; i < shakeData.Length; i++)
		{
			shakeData[i] = new ShakeData();
		}
		// The last key time is the wrap point for noise sampling, so shakeNoise must be assigned
		// and have at least one key. Starting disabled means Update runs only once a shake is
		// requested.
		shakeNoiseLastKeyframeTime = shakeNoise.keys[shakeNoise.length - 1].time;
		enabled = false;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public static ShakeData Shake(ShakeInfo info)
	{
		return Shake(info.strength, info.frequence, info.duration, info.easing);
	}

	public static ShakeData Shake(float strength, float frequency, float duration, ShakeInfo.Easing easing = ShakeInfo.Easing.easeOut)
	{
		if (instance == null)
			return null;

		ShakeData dat = instance.GetFreeData();
		dat.strength = strength;
		dat.frequency = frequency;
		dat.duration = duration;
		// Remaining time starts at the full duration and counts down in Update.
		dat.time = duration;
		dat.easing = easing;

		instance.Reprioritize();

		return dat;
	}

	public static ShakeData ControlledShake(float strength, float frequency, float fadeTime)
	{
		if (instance == null)
			return null;

		ShakeData dat = instance.GetFreeData();
		dat.strength = strength;
		dat.frequency = frequency;
		dat.duration = fadeTime;
		// Time starts at 0 and goes negative as Update subtracts deltaTime, so its absolute value
		// is the time held so far.
		dat.time = 0;
		dat.hold = true;
		dat.easing = ShakeInfo.Easing.hold;

		instance.Reprioritize();

		return dat;
	}

	private void Update()
	{
		bool shakeHappened = false;
		Vector2 noiseSample = Vector2.zero;

		foreach (ShakeData data in shakeData)
		{
			if (data.ShakeActive)
			{
				shakeHappened = true;

				float dataStr = 1f;
				AnimationCurve curve = data.easing switch
				{
					ShakeInfo.Easing.easeIn    => strengthEaseInCurve,
					ShakeInfo.Easing.easeOut   => strengthEaseOutCurve,
					ShakeInfo.Easing.sustained => strengthSustainedCurve,
					ShakeInfo.Easing.hold      => null,

					_ => null,
				};

				if (data.easing == ShakeInfo.Easing.hold)
				{
					// Example: with fadeTime 0.5, after 0.25 seconds held the ease-in curve is
					// read at 0.5 and multiplied by strength; after 0.5 seconds full strength is
					// used.
					float t = Mathf.Abs(data.time);
					if (t <= data.duration)
						dataStr = strengthEaseInCurve.Evaluate(t / data.duration) * data.strength;
					else if (t > data.duration)
						dataStr = data.strength;
				}
				else
					dataStr = curve.Evaluate(1 - (data.time / data.duration)) * data.strength;

				// Both axes read the same noise curve, wrapped by modulo to its last key time. The
				// y axis starts half a curve length ahead, and x advances at the frequency minus a
				// constant.
				noiseSample.x += shakeNoise.Evaluate((Time.time * (data.frequency - 0.618034f)) % shakeNoiseLastKeyframeTime) * dataStr;
				noiseSample.y += shakeNoise.Evaluate(((Time.time * data.frequency) + shakeNoiseLastKeyframeTime / 2) % shakeNoiseLastKeyframeTime) * dataStr;

				data.time -= Time.deltaTime;
				// A slot that just expired triggers Reprioritize, which disables the component
				// once no slot is active.
				if (!data.ShakeActive)
					Reprioritize();
			}
		}

		// The last shake ending disables this component, so the value is cleared now or it would stay on the camera.
		if (shakeHappened && enabled)
			currentShakeValue = noiseSample;
		else
			currentShakeValue = Vector2.zero;
	}

	/// <summary>
	/// Sets enabled to whether any slot is active.
	/// </summary>
	private void Reprioritize()
	{
		float highestStrength = -1;
		bool anyActive = false;

		for (int i = 0; i < shakeData.Length; i++)
		{
			if (shakeData[i].ShakeActive)
			{
				anyActive = true;
				if (shakeData[i].strength > highestStrength)
				{
					highestStrength = shakeData[i].strength;
				}
			}
		}

		enabled = anyActive;
	}

	/// <summary>
	/// Returns the first inactive slot. When all ten are active, it reuses the one with the
	/// shortest duration below 100, or slot 0 if none is below 100, and the reused slot's old shake
	/// is overwritten.
	/// </summary>
	private ShakeData GetFreeData()
	{
		float lowestTime = 100;
		int lowestTimeIndex = 0;
		for (int i = 0; i < shakeData.Length; i++)
		{
			if (!shakeData[i].ShakeActive)
				return shakeData[i];

			if (shakeData[i].duration < lowestTime)
			{
				lowestTime = shakeData[i].duration;
				lowestTimeIndex = i;
			}
		}

		return shakeData[lowestTimeIndex];
	}
}
