/*
 * A spike trap that cycles through two timed rest states, Up and Down. When the timer runs out in
 * either, it moves to goingUp or goingDown and plays the matching animation. OnUp and OnDown set
 * the rest state and restart its wait. The hurt trigger is enabled in Up and goingUp. The trap
 * sorts on the "Floor" layer only while Down, and a rising trap plays its sound.
 */
using BelowTheStone;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

public class SpikesTrap : MonoBehaviour
{
	[Header("Settings")]
	[SerializeField] private int damage = 10;
	[SerializeField] private float waitBeforeHiding = 0.5f;
	[SerializeField] private float waitBeforeShowing = 0.5f;

	[Header("References")]
	[SerializeField] private SpriteAnimation spriteAnimation;
	[SerializeField] private Collider2D hurtTrigger;
	[SerializeField] private SortingGroup sortingGroup;
	[SerializeField] private SoundEffectGroup soundEffect;

	private float timer;
	private State state;

	bool CountdownState => state is State.Down or State.Up;

	enum State
	{
		goingUp, goingDown, Up, Down
	}

	private void Start()
	{
		// Each trap starts in a random rest state, with the full wait for that state.
		if (Random.value > 0.5f)
			SetShown(false);
		else
			SetHidden(false);
	}

	private void Update()
	{
		// The timer counts down only in rest states, and once it has expired it stays inert until
		// OnUp or OnDown resets it.
		if (CountdownState && timer > 0)
		{
			timer -= Time.deltaTime;

			if (timer <= 0)
				SetState(state is State.Down ? State.goingUp : State.goingDown);
		}
	}

	public void OnUp()
	{
		timer = waitBeforeHiding;
		SetState(State.Up);
	}

	public void OnDown()
	{
		timer = waitBeforeShowing;
		SetState(State.Down);
	}

	private void SetState(State newState)
	{
		state = newState;

		if (state is State.goingDown)
			spriteAnimation.Play("down");
		if (state is State.goingUp)
			spriteAnimation.Play("up");

		EnableDamage(state is State.Up or State.goingUp);
		sortingGroup.sortingLayerName = state is State.Down ? "Floor" : "Default";

		if (state is State.goingUp)
		{
			// The rising sound is optional: it plays only if a SoundEffectPlayer sits on the same
			// object.
			SoundEffectPlayer soundEffectPlayer = GetComponent<SoundEffectPlayer>();
			if (soundEffectPlayer)
				soundEffectPlayer.PlaySoundEffect(soundEffect);
		}
	}

	private void SetShown(bool randomizeTime = false)
	{
		spriteAnimation.Play("down");
		spriteAnimation.Stop(false);

		if (randomizeTime)
			timer = Random.Range(0, waitBeforeHiding);
		else
			timer = waitBeforeHiding;

		SetState(State.Up);
	}

	private void SetHidden(bool randomizeTime = false)
	{
		spriteAnimation.Play("up");
		spriteAnimation.Stop(false);

		if (randomizeTime)
			timer = Random.Range(0, waitBeforeShowing);
		else
			timer = waitBeforeShowing;

		SetState(State.Down);
	}

	private void EnableDamage(bool enable) => hurtTrigger.enabled = enable;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		var target = collision.GetComponent<DamageReciever>();
		// Colliders without a receiver may carry a Hitbox that points to one.
		if (target == null)
		{
			var hitbox = collision.GetComponent<Hitbox>();
			if (hitbox)
			{
				target = hitbox.damageReceiver;
			}
		}

		if (target == null)
			return;

		// Damage is dealt once per trigger entry, not repeatedly while a target stays inside.
		target.DealDamage(damage, transform.position, false, 1);
	}
}
