/*
 * Counterpart to StartJumping: it calls Stop on an IntervalJumper found by the same lookup, then
 * succeeds immediately.
 */
using UnityEngine;
using BelowTheStone.Util;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class StopJumping : Action
{
	private IntervalJumper damageReceiver;
	
	public override void OnAwake()
	{
		damageReceiver = gameObject.GetComponentInChildren<IntervalJumper>(true);
	}
	
	public override void OnStart()
	{
		damageReceiver.Stop();
	}

	public override TaskStatus OnUpdate()
	{
		return TaskStatus.Success;
	}
}
