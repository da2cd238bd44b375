/*
 * Action that, when started, activates the IntervalJumper found on the agent or its children,
 * inactive ones included, then succeeds immediately.
 */
using UnityEngine;
using BelowTheStone.Util;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class StartJumping : Action
{
	private IntervalJumper damageReceiver;
	
	public override void OnAwake()
	{
		damageReceiver = gameObject.GetComponentInChildren<IntervalJumper>(true);
	}
	
	public override void OnStart()
	{
		damageReceiver.Activate();
	}
	
	public override TaskStatus OnUpdate()
	{
		return TaskStatus.Success;
	}
}
