/*
 * Behavior-tree action that kills its own agent in a single tick. It deals a 1000-point hit
 * through the agent's DamageReciever and spawns every drop prefab at its position. It then
 * deactivates the agent and reports success.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;

public class AiKillSelf : BehaviorDesigner.Runtime.Tasks.Action
{
	public GameObject[] dropOnDestroy;

	private DamageReciever damageReceiver;
	
	public override void OnAwake()
	{
		damageReceiver = GetComponent<DamageReciever>();
	}
	
	public override TaskStatus OnUpdate()
	{
		damageReceiver.DealDamage(1000, transform.position, false, 1);
		foreach (var prefab in dropOnDestroy)
		{
			GameObject.Instantiate(prefab, transform.position, Quaternion.identity);
		}
		
		gameObject.SetActive(false);
		return TaskStatus.Success;
	}
}
