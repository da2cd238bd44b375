/*
 * A marker that fades in as the player approaches and shakes at intervals. Inspecting it shows its
 * message in a message box. Once the message is read, it activates the listed tutorials, raises
 * OnClosed and hides itself. Update reads the client player cached in Start.
 */
using System.Runtime.CompilerServices;
using BelowTheStone;
using UnityEngine;
using UnityEngine.Events;

public class PointOfInterest : MonoBehaviour
{
	public RangeFloat visibilityRange = new RangeFloat(1f, 5f);

	public SpriteRenderer spriteRenderer;

	public string messageTitle;

	public Interactor interactor;

	[TextArea(1, 3)]
	public string message;

	public string[] tutorialsToActivate;

	private PlayerObject targetPlayer;

	private float shakeTimer;

	private float shakeInterval = 1.5f;

	public event System.Action OnClosed;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnMessageRead()
	{
		string[] tutorialIDs = tutorialsToActivate;
		foreach (string tutorialID in tutorialIDs)
		{
			Tutorial.ActivateTutorial(tutorialID);
		}
		this.OnClosed?.Invoke();
		// Deactivating the object also stops its Update, so the marker disappears for good.
		base.gameObject.SetActive(value: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
		targetPlayer = PlayerObject.Client;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Inspect()
	{
		if (!string.IsNullOrEmpty(message))
		{
			MessageBox.ShowMessage(messageTitle, message, new UnityAction(OnMessageRead), true);
		}
		else
		{
			// With no message, reading completes at once and no box is shown.
			OnMessageRead();
		}
		interactor.Disable();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		float alpha = 0f;
		float distance = (targetPlayer.transform.position - base.transform.position).magnitude;
		if (distance < visibilityRange.min)
		{
			alpha = 1f;
		}
		else if (distance < visibilityRange.max)
		{
			// Alpha falls linearly from 1 at min to 0 at max. With the default range of 1 to 5, a
			// distance of 3 gives 1 - 2 / 4 = 0.5, and at or beyond max alpha stays 0.
			alpha = 1f - (distance - visibilityRange.min) / (visibilityRange.max - visibilityRange.min);
		}
		Color color = spriteRenderer.color;
		color.a = alpha;
		spriteRenderer.color = color;
		shakeTimer += Time.deltaTime;
		// The timer counts up past shakeInterval, so the blink runs about every 1.5 seconds.
		if (shakeTimer > shakeInterval)
		{
			TransformAnimator.PlayBlinkAnimation(base.transform, 4f, 0.12f);
			shakeTimer = 0f;
		}
	}
}
