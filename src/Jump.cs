/*
 * Action that applies a one-time jump force through a TopDownConstraint found on the agent or its
 * children, inactive ones included, then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;
using UnityEngine;


public class Jump : Action
{
	private TopDownConstraint topDown;

	public float jumpForce = 5;

	public override void OnAwake()
	{
		topDown = gameObject.GetComponentInChildren<TopDownConstraint>(true);
	}

	public override void OnStart()
	{
		topDown.ApplyForce(jumpForce);

	}

	public override TaskStatus OnUpdate()
	{
		return TaskStatus.Success;
	}
}
