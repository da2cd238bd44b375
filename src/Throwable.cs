/*
 * Flies an object from its position to a target along a fixed arc, then lands it with a sprite, a
 * sound and an optional area effect. Throw sets the start, target and speed and resets the timer.
 * Update advances the timer from 0 to 1, lifting the sprite by the curve while moving it along a
 * straight line. OnLanded disables the component, applies the effect to creatures inside
 * effectArea and spawns the splash. SetEffectType must be called before landing for the effect to
 * apply.
 */
using System;
using System.Runtime.CompilerServices;
using BelowTheStone;
using UnityEngine;

public class Throwable : MonoBehaviour
{
	[Header("Settings")]
	[SerializeField]
	private AnimationCurve curve;

	[SerializeField]
	private float baseSpeed = 3f;

	[SerializeField]
	private Sprite[] spriteOnLanding;

	[SerializeField]
	private SoundEffectGroup soundOnThrow;

	[SerializeField]
	private SoundEffectGroup soundOnLand;

	[SerializeField]
	private bool stopAnimationOnLanding = true;

	[Header("Links")]
	[SerializeField]
	private SpriteRenderer spriteRenderer;

	[SerializeField]
	private SpriteAnimation spriteAnimation;

	[SerializeField]
	private TopDownConstraint topDownContraint;

	[SerializeField]
	private Transform shadowNode;

	[Header("Effects")]
	private BelowTheStone.EntityEffects.EffectType throwableEffect;

	[SerializeField]
	private CircleCollider2D effectArea;

	[SerializeField]
	private GameObject potionSplashParticleSystem;

	private float timer;

	private float adjustedSpeed = 1f;

	private Vector3 startLocation;

	private Vector3 targetLocation;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetEffectType(BelowTheStone.EntityEffects.EffectType effect)
	{
		throwableEffect = effect;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		// timer is the fraction of the flight completed: at 0 the object is at startLocation, and
		// at 1 it has arrived.
		timer += adjustedSpeed * Time.deltaTime;
		if (timer > 1f)
		{
			// Clamping to 1 puts the final position and height at the end of the curve on the
			// landing frame.
			timer = 1f;
			OnLanded();
		}
		topDownContraint.topDownHeight = curve.Evaluate(timer);
		base.transform.position = Vector3.Lerp(startLocation, targetLocation, timer);
		// OnLanded disables the component, so the landing frame is the last Update in which this
		// check runs and the destroy listener is added.
		if ((bool)spriteAnimation && spriteAnimation.ActiveAnimation?.name == "land")
		{
			spriteAnimation.ActiveAnimation.onAnimationEnd.AddListener(delegate
			{
				UnityEngine.Object.Destroy(base.gameObject);
			});
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnLanded()
	{
		base.enabled = false;
		if ((bool)shadowNode)
		{
			shadowNode.gameObject.SetActive(value: false);
		}
		if ((bool)spriteAnimation && stopAnimationOnLanding)
		{
			spriteAnimation.Stop(false);
		}
		// The land animation plays whether or not stopAnimationOnLanding stopped the previous one.
		spriteAnimation?.Play("land");
		if (spriteOnLanding != null && spriteOnLanding.Length != 0)
		{
			spriteRenderer.sprite = spriteOnLanding[UnityEngine.Random.Range(0, spriteOnLanding.Length)];
		}
		SoundPlayer.PlaySoundEffectAtPoint(soundOnLand, base.transform.position);
		// Without an effect, landing ends after the sprite and sound, and no splash is spawned.
		if (!throwableEffect)
		{
			return;
		}
		// Hits within effectArea go into the shared PhysUtil.overlapResults buffer, and each hit
		// whose root object has a CreatureObject receives the effect.
		Physics2D.OverlapCollider(effectArea, PhysUtil.hitboxFilter, PhysUtil.overlapResults);
		foreach (Collider2D overlapResult in PhysUtil.overlapResults)
		{
			CreatureObject creatureObject = overlapResult.GetRootObject().FindMainComponentInObject<CreatureObject>();
			if ((bool)creatureObject)
			{
				creatureObject.EffectHandler.AddEffect(throwableEffect);
			}
		}
		ActivateSplashParticles();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Throw(Vector3 location)
	{
		startLocation = base.transform.position;
		// A level collider in the way shortens the throw to the hit point, so the object lands
		// against the wall.
		RaycastHit2D raycastHit2D = Physics2D.Linecast(startLocation, location, PhysUtil.levelColliderFilter.layerMask);
		if ((bool)raycastHit2D)
		{
			targetLocation = raycastHit2D.point;
		}
		else
		{
			targetLocation = location;
		}
		Vector2 throwVector = targetLocation - startLocation;
		float distance = throwVector.magnitude;
		// Faces the sprite left for leftward throws.
		spriteRenderer.flipX = throwVector.x < 0f;
		// Flight time is distance / baseSpeed seconds. With baseSpeed 3, a 6-unit throw takes 2
		// seconds, and any throw under 1 unit takes 3 / baseSpeed, which is 1 second.
		if (distance < 1f)
		{
			adjustedSpeed = baseSpeed / 3f;
		}
		else
		{
			adjustedSpeed = baseSpeed / distance;
		}
		timer = 0f;
		SoundPlayer.PlaySoundEffectAtPoint(soundOnThrow, base.transform.position);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ActivateSplashParticles()
	{
		UnityEngine.Object.Instantiate(potionSplashParticleSystem, (Vector2)base.transform.position, Quaternion.identity);
		// One splash at the centre plus five on the effect radius, six in all.
		for (int i = 0; i < 5; i++)
		{
			Vector2 position = (Vector2)base.transform.position + Rand.OnUnitCircle() * effectArea.radius;
			UnityEngine.Object.Instantiate(potionSplashParticleSystem, position, Quaternion.identity);
		}
	}
}
