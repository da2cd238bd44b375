/*
 * A hazard that alternates off and on phases lasting durationOff and durationOn seconds. Start
 * places the timer at a random point in the first off phase. The light eases toward
 * targetLightIntesity or zero at 2 per second, and particles play only while on. Trigger enter and
 * exit maintain a list of damage receivers in contact. While on, every receiver in that list is
 * damaged once per damageInterval. The collider switches on enableColliderOffset seconds into the
 * on phase and off that far into the off phase.
 */
using System.Collections.Generic;
using BelowTheStone;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering.Universal;

public class FireCannon : MonoBehaviour
{
	[SerializeField] private int damage = 1;
	[SerializeField] private float damageInterval = 0.2f;
	[SerializeField] private float durationOn = 2;
	[SerializeField] private float durationOff = 2;
	[SerializeField] private float targetLightIntesity = 1;
	[SerializeField] private float enableColliderOffset = 0.2f;
	[SerializeField] private CreatureEffectData creatureEffectData;


	[SerializeField] private Light2D lightSource;
	[SerializeField] private ParticleSystem particles;
	[SerializeField] private Collider2D collider;

	private float timer;
	private float timerDamage;
	private State state;
	private List<DamageReciever> damageReceivers = new List<DamageReciever>();

	enum State
	{
		off,
		on
	}

	void Start()
	{
		timer = UnityEngine.Random.Range(0, durationOff);
		lightSource.intensity = 0;
		collider.enabled = false;
		TurnOff();
	}

	void Update()
	{
		var prevTimerValue = timer;

		if (state is State.off)
		{
			lightSource.intensity -= Time.deltaTime * 2;
			if (lightSource.intensity <= 0)
			{
				lightSource.intensity = 0;
			}

			timer += Time.deltaTime;

			// Testing for the crossing, not just the value, makes the toggle happen once per
			// phase, as the timer passes the offset (0.2 s by default).
			if (prevTimerValue < enableColliderOffset && timer > enableColliderOffset)
			{
				collider.enabled = false;
			}

			if (timer >= durationOff)
			{
				TurnOn();
				// The timer restarts at zero for each phase, so both phases measure their duration
				// from the switch.
				timer = 0;
			}
		}
		else if (state is State.on)
		{
			lightSource.intensity += Time.deltaTime * 2;
			if (lightSource.intensity >= targetLightIntesity)
			{
				lightSource.intensity = targetLightIntesity;
			}

			timerDamage += Time.deltaTime;
			if (timerDamage >= damageInterval)
			{
				timerDamage = 0;

				for (int i = 0; i < damageReceivers.Count; i++)
				{
					DamageReciever damageReceiver = damageReceivers[i];
					// Destroyed receivers are pruned, and the index steps back so the next entry
					// is not skipped.
					if (damageReceiver == null)
					{
						damageReceivers.RemoveAt(i);
						i--;
						continue;
					}

					// A damage of 0 still prunes dead entries but deals nothing.
					if (damage is 0)
					{
						continue;
					}

					damageReceiver.DealDamage(damage, transform.position, false, 1);
				}
			}

			timer += Time.deltaTime;

			if (prevTimerValue < enableColliderOffset && timer > enableColliderOffset)
			{
				collider.enabled = true;
			}

			if (timer >= durationOn)
			{
				TurnOff();
				timer = 0;
			}
		}
	}

	private void TurnOn()
	{
		particles.Play();
		state = State.on;
	}

	private void TurnOff()
	{
		particles.Stop();
		state = State.off;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		var target = collision.GetComponent<DamageReciever>();
		// A player's collider may lack the receiver, so the player's parent object is checked
		// instead.
		if (target == null && collision.tag is "Player")
		{
			target = collision.transform.parent.GetComponent<DamageReciever>();
		}

		if (target)
			damageReceivers.Add(target);
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		var target = collision.GetComponent<DamageReciever>();
		if (target == null && collision.tag is "Player")
		{
			target = collision.transform.parent.GetComponent<DamageReciever>();
		}

		if (target)
			damageReceivers.Remove(target);
	}
}
