/*
 * Behavior-tree action that fires one projectile at a shared target. OnStart can halt the agent's
 * CharacterMover. OnUpdate spawns the projectile prefab at the spawn position and aims it at a
 * jittered point. The spawned object is set up as a Projectile or, failing that, thrown as a
 * Throwable. The task fails if the target or the prefab is missing, or if the spawned object has
 * neither component.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BelowTheStone;
using UnityEngine.Serialization;
using Object = System.Object;

[TaskCategory("Below The Stone")]
public class FireProjectile : BehaviorDesigner.Runtime.Tasks.Action
{
	[SerializeField]
	public SharedGameObject projectile;
	public SharedGameObject target;
	[FormerlySerializedAs("fireFrom")]
	public SharedVector2 spawnPosition;
	public float speedFactor = 1f;
	public bool stopMovingOnFire = true;
	public SharedInt damage = 1;
	public SharedFloat hitForce = 1f;
	public float accuracy = 0;

	private CharacterMover characterMover;

	public override void OnStart()
	{
		characterMover = GetComponent<CharacterMover>();
		// A missing CharacterMover makes this false, so halting is skipped.
		if (characterMover && stopMovingOnFire)
		{
			this.characterMover.Halt();

		}
	}

	public override TaskStatus OnUpdate()
	{
		if (target.Value == null)
		{
			return TaskStatus.Failure;

		}

		if (projectile.Value == null)
		{
			Debug.LogError("FireProjectile Task failed: No projectile for " + gameObject.name, gameObject);
			return TaskStatus.Failure;
		}

		GameObject currentProjectile = UnityEngine.Object.Instantiate(projectile.Value, spawnPosition.Value, Quaternion.identity);
		Projectile script = currentProjectile.GetComponent<Projectile>();
		// The aim offset uses ±accuracy bounds on both axes, and an accuracy of 0 passes
		// zero-width ranges.
		Vector2 target_position = (Vector2)target.Value.transform.position + Rand.PointIn2DRange(-accuracy, accuracy, -accuracy, accuracy);

		if (script)
		{
			script.Setup(gameObject, damage.Value, speedFactor, spawnPosition.Value, target_position, hitForce.Value);
			return TaskStatus.Success;
		}

		Throwable throwableScript = currentProjectile.GetComponent<Throwable>();
		if (throwableScript)
		{
			throwableScript.Throw(target_position);
			return TaskStatus.Success;
		}

		// When neither component is found, the spawned object stays in the scene and the task
		// fails.
		return TaskStatus.Failure;
	}
}
