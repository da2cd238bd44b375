/*
 * Can halt the agent's character mover when the task starts. It then creates one prefab instance
 * at a shared 2D position, with no rotation and no parent.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;

public class SpawnPrefab : Action
{
    public GameObject prefab;
    public SharedVector2 spawnPosition;
    public bool stopMovingOnFire = true;

    CharacterMover characterMover;

    public override void OnStart()
    {
        characterMover = GetComponent<CharacterMover>();

        if (characterMover && stopMovingOnFire)
        {
            characterMover.Halt();
        }
    }

    public override TaskStatus OnUpdate()
    {
        if (prefab == null)
        {
            // A missing prefab fails the task, but the halt in OnStart has already happened by
            // then.
            return TaskStatus.Failure;
        }

        GameObject.Instantiate(prefab, spawnPosition.Value, Quaternion.identity);
        return TaskStatus.Success;
    }
}
