/*
 * Behavior-tree condition that succeeds while the agent's Rigidbody2D has a speed above 0.001 and
 * fails when the agent is nearly still.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Below The Stone")]
public class IsMoving : Conditional
{
	private Rigidbody2D rb;

	public override void OnAwake()
	{
		rb = GetComponent<Rigidbody2D>();
	}

	public override TaskStatus OnUpdate()
	{
		const float MagnitudeThreshold = 0.001f;
		return rb.velocity.magnitude > MagnitudeThreshold ? TaskStatus.Success : TaskStatus.Failure;
	}
}
