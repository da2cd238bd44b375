/*
 * Behavior-tree action that, on start, spawns an attack-area prefab unparented at the world origin
 * and copies every setting of this task onto its AttackArea component. The attack itself is left
 * to that component. The task does no work in later ticks.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone.Util;
using System.Collections.Generic;
using UnityEngine;

public class AreaAttack : Action
{
    public SharedGameObject targetObject;
    public bool followTarget = false;
    public GameObject attackAreaPrefab;
    [SerializeField]
    private List<PickableItem<BelowTheStone.EntityType>> attackEntities;
    public float radius = 0;
    public float duration = 0;
    public float attackDelayMin;
    public float attackDelayMax;
    public int objectsPerAttackMin = 1;
    public int objectsPerAttackMax = 1;

    private AttackArea attackArea;

    public override void OnStart()
    {
        // GetComponent here is not null-checked, so the prefab must carry an AttackArea.
        GameObject go = Object.Instantiate(attackAreaPrefab, Vector3.zero, Quaternion.identity, null);
        attackArea = go.GetComponent<AttackArea>();

        // If no shared target is assigned, the agent itself becomes the target.
        GameObject target = targetObject.Value != null ? targetObject.Value : gameObject;

        attackArea.targetObject = target;
        attackArea.followTarget = followTarget;
        attackArea.attackEntities = attackEntities;
        attackArea.radius = radius;
        attackArea.duration = duration;
        attackArea.attackDelayMin = attackDelayMin;
        attackArea.attackDelayMax = attackDelayMax;
        attackArea.objectsPerAttackMin = objectsPerAttackMin;
        attackArea.objectsPerAttackMax = objectsPerAttackMax;
    }
}
