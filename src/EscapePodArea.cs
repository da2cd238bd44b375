/*
 * A floor zone the player stands in to summon an escape pod, either by filling a percent meter or
 * by running a countdown in whole seconds. Trigger enter and exit track the player, start the
 * escape sequence on first entry, and pause or resume the tile animations. Each frame, Update runs
 * the chosen mode. Progress advances while the player is inside, and in percent mode it drains
 * while they are outside. Reaching the end calls CallEscapePod, which completes the sequence,
 * lands the pod and hides the timer. After that, Update shrinks and fades the zone and disables
 * itself. Show activates the zone.
 */
using System;
using BelowTheStone;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class EscapePodArea : MonoBehaviour
{
	public enum EscapeType { countdown, percent }

	[Header("Visual Settings")]
	[SerializeField] private Transform textTransform;
	[SerializeField] private TMP_Text labelProgress;
	[SerializeField] private TMP_Text labelText;
	[SerializeField] private SpriteRenderer[] spriteSquare;
	[SerializeField] private AudioSource audioSource;
	[SerializeField] private AudioClip soundTick;
	[SerializeField] private EscapePod escapePod;
	[SerializeField] private DrillTimerUI drillTimer;
	[SerializeField] private EscapeSequence escapeSequence;
	[SerializeField] private GameObject flare;
	[SerializeField] private Transform[] flareNodes;


	[Header("Gameplay Settings")]
	[SerializeField] private float progressSpeed = 0.25f;
	[SerializeField] private float progressDecreaseSpeed = 0.35f;
	[SerializeField] private int escapeTime = 20;
	[SerializeField] private EscapeType escapeType = EscapeType.percent;
	[SerializeField] private Color colorLow = Color.white;
	[SerializeField] private Color colorHigh = Color.white;
	[SerializeField] private Color colorProgress = Color.cyan;
	[SerializeField] private Color colorLosingProgress = Color.red;
	/// <summary>
	/// The tick delay shrinks from max toward min as progress rises; see ResetTickTimer.
	/// </summary>
	[SerializeField] private RangeFloat tickInterval = new RangeFloat(0.1f, 0.5f);


	private SpriteRenderer[] tiles;
	private SpriteAnimation[] tileAnimations;
	private GameObject playerInArea;
	private float progress;
	private float textFadingValue = 0;
	private float textTransformScale = 0;
	private float tickTimer;
	private bool escapePodCalled = false;
	private float fadeOutValue = 1;
	private bool spawned;
	/// <summary>
	/// Counts elapsed whole seconds in countdown mode.
	/// </summary>
	private int countdownTimer = 0;
	private int lastPercentValue = 0;

	private bool PlayerInArea => playerInArea != null;
	public float Progress => progress;
	/// <summary>
	/// True only between Show and the pod being called.
	/// </summary>
	public bool Spawned => spawned && !escapePodCalled;

	void Start()
	{
		tiles = transform.Find("Tiles").GetComponentsInChildren<SpriteRenderer>();
		tileAnimations = transform.Find("Tiles").GetComponentsInChildren<SpriteAnimation>();

		textTransform.localScale = Vector3.zero;
		UpdateColor();
		ResetTickTimer();
		PauseAnimations(true);
	}

	private void ResetTickTimer()
	{
		// At progress 0 this gives max, and at 1 it gives min; with the default range, progress
		// 0.5 gives 0.5 - 0.4 * 0.5 = 0.3.
		tickTimer = tickInterval.max - (tickInterval.max - tickInterval.min) * progress;
	}

	private void CallEscapePod()
	{
		escapeSequence.Complete();
		escapePodCalled = true;
		textTransform.gameObject.SetActive(false);
		escapePod.Land();

		drillTimer.Hide();
	}

	void Update()
	{
		if (escapePodCalled)
		{
			// At 4 per second the zone shrinks to nothing in 0.25 s, and then the component
			// disables itself.
			fadeOutValue -= Time.deltaTime * 4;
			if (fadeOutValue <= 0)
			{
				fadeOutValue = 0;
				enabled = false;
			}
			transform.localScale = Vector3.one * fadeOutValue;

			UpdateColor();
			return;
		}

		if (escapeType is EscapeType.percent)
		{
			UpdateEscapeType_Percent();
		}
		else if (escapeType is EscapeType.countdown)
		{
			UpdateEscapeType_Countdown();
		}
	}

	private void UpdateEscapeType_Countdown()
	{
		UpdateTextScaleAnimation();

		// Nothing changes when the zone is empty and idle, or already full with the player inside.
		if (progress <= 0 && !PlayerInArea)
			return;
		if (progress >= 1 && PlayerInArea)
			return;

		if (PlayerInArea)
		{
			if (countdownTimer < escapeTime)
			{
				tickTimer -= Time.deltaTime;
				if (tickTimer <= 0)
				{
					countdownTimer++;
					// After the first tick, which waits the Start value (tickInterval.max at
					// progress 0), ticks come exactly one second apart.
					tickTimer = 1;

					if (countdownTimer >= escapeTime)
						CallEscapePod();

					audioSource.Stop();
					audioSource.clip = soundTick;
					audioSource.pitch = 1;
					audioSource.volume = 0.4f;
					audioSource.Play();

					// Shows the seconds left; for example, escapeTime 20 after 3 ticks shows 17.
					drillTimer.SetTime(escapeTime - countdownTimer);
				}
			}

			// Progress is only recomputed while the player is inside, so in this mode leaving
			// pauses the countdown rather than draining it.
			progress = (float)countdownTimer / escapeTime;
			drillTimer.SetProgress(progress, true);
		}

		labelProgress.color = PlayerInArea ? colorProgress : colorLosingProgress;
		UpdateColor();
	}

	private void UpdateEscapeType_Percent()
	{
		UpdateTextScaleAnimation();

		if (progress <= 0 && !PlayerInArea)
			return;
		if (progress >= 1 && PlayerInArea)
			return;

		textFadingValue += Time.deltaTime * 5;
		if (textFadingValue >= Mathf.PI * 2)
		{
			textFadingValue = 0;
		}

		// Sin + 0.5 swings between -0.5 and 1.5, so the label alpha pulses between 0.45 and 1.05.
		float prev = Mathf.Sin(textFadingValue) + 0.5f;
		labelText.alpha = 0.6f + 0.3f * prev;

		if (PlayerInArea)
		{
			tickTimer -= Time.deltaTime;
			if (tickTimer <= 0)
			{
				ResetTickTimer();
			}

			// With the defaults, filling from empty takes 4 s, and draining from full takes about
			// 2.9 s.
			progress += Time.deltaTime * progressSpeed;
			if (progress >= 1)
			{
				progress = 1;
				CallEscapePod();
			}
		}
		else if (progress > 0)
		{
			progress -= Time.deltaTime * progressDecreaseSpeed;
			if (progress <= 0)
			{
				progress = 0;
			}
		}

		labelProgress.color = PlayerInArea ? colorProgress : colorLosingProgress;
		UpdateColor();

		int percentValue = Mathf.RoundToInt(progress * 100);
		// A tick sounds whenever the rounded percent changes; rising steps play louder and at
		// normal pitch, while falling steps play quieter and lower.
		if (lastPercentValue != percentValue)
		{
			audioSource.Stop();
			audioSource.clip = soundTick;
			audioSource.pitch = lastPercentValue < percentValue ? 1 : 0.7f;
			audioSource.volume = lastPercentValue < percentValue ? 0.4f : 0.1f;
			audioSource.Play();
		}

		labelProgress.text = percentValue + "%";
		lastPercentValue = percentValue;
	}

	private void UpdateTextScaleAnimation()
	{
		// The progress text grows in or shrinks out at 5 per second, taking 0.2 s, depending on
		// whether any progress exists.
		if (progress <= 0 && textTransformScale > 0)
		{
			textTransformScale -= Time.deltaTime * 5;
			if (textTransformScale < 0)
			{
				textTransformScale = 0;
			}
		}

		else if (progress > 0 && textTransformScale < 1)
		{
			textTransformScale += Time.deltaTime * 5;
			if (textTransformScale >= 1)
			{
				textTransformScale = 1;
			}
		}

		textTransform.localScale = Vector3.one * textTransformScale;
	}

	void UpdateColor()
	{
		if (escapePodCalled)
		{
			// The first square's alpha serves as the shared fade value for all squares, and it
			// drops 4 per second until it hits 0.
			Color color = spriteSquare[0].color;
			color.a -= Time.deltaTime * 4;
			if (color.a < 0)
				color.a = 0;

			foreach (var spriteSquare in spriteSquare)
				spriteSquare.color = color;

			color = colorHigh;
			color.a = fadeOutValue;
			foreach (var spriteRenderer in tiles)
				spriteRenderer.color = color;
			return;
		}

		// The square colour blends from low to high with progress, and its alpha is 0.2 times
		// progress, plus 0.05 with the player inside; at 0.5 inside that gives 0.15.
		Color tempColor = Color.Lerp(colorLow, colorHigh, progress);
		Color squareColor = spriteSquare[0].color;
		squareColor = tempColor;
		squareColor.a = 0.2f * progress;

		if (PlayerInArea)
			squareColor.a += 0.05f;

		foreach (var spriteSquare in spriteSquare)
			spriteSquare.color = squareColor;

		Color tilesColor = PlayerInArea ? colorHigh : Color.white;
		tilesColor.a = PlayerInArea ? 1 : 0.3f;

		foreach (var spriteRenderer in tiles)
			spriteRenderer.color = tilesColor;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Once the pod is called, trigger events no longer affect the zone.
		if (escapePodCalled) return;

		if (collision.tag == "Player")
		{
			playerInArea = collision.gameObject;
			labelText.text = "Incoming...";
			PauseAnimations(false);

			// The escape sequence is started only once, however often the player re-enters.
			if (!escapeSequence.Started)
			{
				escapeSequence.StartSequence();
			}
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (escapePodCalled) return;

		if (collision.tag == "Player")
		{
			labelText.text = "Leaving...";
			playerInArea = null;
			PauseAnimations(true);
		}
	}

	private void PauseAnimations(bool pause)
	{
		foreach (var spriteAnimation in tileAnimations)
		{
			if (pause)
				spriteAnimation.Pause();
			else
				spriteAnimation.Resume();
		}
	}

	public void Show()
	{
		spawned = true;

		gameObject.SetActive(true);
		// Countdown mode hides the floating text and reports progress through the drill timer
		// instead.
		if (escapeType is EscapeType.countdown)
		{
			textTransform.gameObject.SetActive(false);
			drillTimer.Show();
			drillTimer.SetTime(escapeTime);
			drillTimer.SetProgress(0, false);
		}

		PlayerObject.Client.ShowEscapePodDirection(escapePod);
	}
}
