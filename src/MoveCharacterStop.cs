/*
 * Action that halts the agent's CharacterMover when started and succeeds on its first update. The
 * mover must sit on the same object.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;
using UnityEngine.Serialization;

public class MoveCharacterStop : BehaviorDesigner.Runtime.Tasks.Action
{
	private CharacterMover mover;

	public override void OnAwake()
	{
		mover = GetComponent<CharacterMover>();
	}

	public override void OnStart()
	{
		mover.Halt();
	}

	public override TaskStatus OnUpdate()
	{
		return TaskStatus.Success;
	}
}
