/*
 * Behavior-tree action that fires a random total of projectiles at a shared target in bursts over
 * several ticks. OnStart picks the total. Each OnUpdate waits out the burst delay, then spawns a
 * random-sized burst capped by what is left. Every shot gets its own jittered aim point. The task
 * returns Running until the total is reached.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;
using UnityEngine;

public class FireProjectiles : Action
{
	public SharedInt numberOfProjectilesMin = 1;
	public SharedInt numberOfProjectilesMax = 1;

	public SharedGameObject projectile;
	public SharedGameObject target;
	public SharedVector2 spawnPosition;
	public float speedFactor = 1f;
	public SharedInt damage = 1;
	public SharedFloat hitForce = 1f;
	public int burstSizeMin = 1;
	public int burstSizeMax = 1;
	public float burstDelay = 0.25f;
	public float accuracy = 0;
	public SharedBool interruptAttack;

	int numberOfProjectiles;
	int spawnedProjectiles;
	float burstDelayLeft;

	public override void OnStart()
	{
		numberOfProjectiles = Rand.Range(numberOfProjectilesMin.Value, numberOfProjectilesMax.Value + 1);
		spawnedProjectiles = 0;
	}

	public override TaskStatus OnUpdate()
	{
		// A lost target ends the barrage as a success, unlike a missing prefab, which fails.
		if (target.Value == null)
		{
			return TaskStatus.Success;
		}

		if (projectile.Value == null)
		{
			Debug.LogError("FireProjectiles Task failed: No projectile for " + gameObject.name, gameObject);
			return TaskStatus.Failure;
		}

		// When the shared interrupt flag is set, the task succeeds at once, before any delay
		// countdown or burst.
		if (interruptAttack.Value)
		{
			return TaskStatus.Success;
		}

		if (burstDelayLeft > 0)
		{
			// This tick spends its whole turn counting down the delay and fires nothing.
			burstDelayLeft -= Time.deltaTime;
			return TaskStatus.Running;
		}

		int projectilesToSpawn = Rand.Range(burstSizeMin, burstSizeMax + 1);
		// The clamp keeps the last burst from overshooting the total: with 5 total, 4 spawned and
		// a drawn burst of 3, only 1 shot is fired.
		projectilesToSpawn = Mathf.Min(projectilesToSpawn, numberOfProjectiles - spawnedProjectiles);
		spawnedProjectiles += projectilesToSpawn;
		burstDelayLeft = burstDelay;

		for (int i = 0; i < projectilesToSpawn; i++)
		{			
			Vector2 target_position = (Vector2)target.Value.transform.position + Rand.PointIn2DRange(-accuracy, accuracy, -accuracy, accuracy);

			GameObject currentProjectile = Object.Instantiate(projectile.Value, spawnPosition.Value, Quaternion.identity);
			Projectile script = currentProjectile.GetComponent<Projectile>();

			// A Projectile is set up directly, a Throwable is thrown instead, and an object with
			// neither is left as spawned.
			if (script)
			{
				script.Setup(gameObject, damage.Value, speedFactor, spawnPosition.Value, target_position, hitForce.Value);
				continue;
			}

			Throwable throwableScript = currentProjectile.GetComponent<Throwable>();
			if (throwableScript)
			{
				throwableScript.Throw(target_position);
			}
		}
		
		if (spawnedProjectiles >= numberOfProjectiles)
		{
			return TaskStatus.Success;
		}
		else
		{
			return TaskStatus.Running;
		}
	}
}
