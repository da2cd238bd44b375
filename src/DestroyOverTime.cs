/*
 * Removes its GameObject after a delay, either at once or after fading a SpriteRenderer's alpha to
 * zero. Start loads the countdown and Update runs it down, then calls UpdateFading on each frame
 * once it has expired.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class DestroyOverTime : MonoBehaviour
{
	public enum Type
	{
		instant,
		fadeOutSprite
	}

	[SerializeField]
	private float waitBeforeDestroy = 1f;

	[SerializeField]
	private Type type;

	[SerializeField]
	private float fadeSpeed = 2f;

	[SerializeField]
	private SpriteRenderer spriteRenderer;

	private float timer;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
		timer = waitBeforeDestroy;
		if (type == Type.fadeOutSprite && spriteRenderer == null)
		{
			Debug.LogError("DestroyOverTime of 'FadeOutSprite' type needs SpriteRenderer taget!");
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		// With waitBeforeDestroy at zero or below, the countdown has already expired on the first
		// frame.
		if (timer > 0f)
		{
			timer -= Time.deltaTime;
		}
		if (timer <= 0f && type == Type.instant)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (timer <= 0f && type == Type.fadeOutSprite)
		{
			UpdateFading();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateFading()
	{
		Color color = spriteRenderer.color;
		// Alpha drops by fadeSpeed per second, so at 2 a fully opaque sprite is gone in about half
		// a second.
		color.a -= Time.deltaTime * fadeSpeed;
		if (color.a <= 0f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			spriteRenderer.color = color;
		}
	}
}
