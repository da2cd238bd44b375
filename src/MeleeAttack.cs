/*
 * Deals one melee hit to the targeter's current target and reports Success, or reports Failure
 * when there is no target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;

public class MeleeAttack : Action
{
    public SharedInt damage = 15;
    public SharedBool useCreatureEntityBaseDamage = false;
    public SharedFloat hitForce = 6.0f;
    public SharedFloat attackDistance = 1.0f;
    public SharedFloat extraDistance = 0.1f;
    public SharedGameObject target;
    AiTargeter targeter;
    CreatureObject owner;

    public override void OnAwake()
    {
        targeter = GetComponent<AiTargeter>();
        owner = GetComponent<CreatureObject>();
    }

    public override TaskStatus OnUpdate()
    {
        if (targeter.HasTarget)
        {
            AttackAtTarget();
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }

    public void AttackAtTarget()
    {
        int dmg = damage.Value;

        // The owner's entity-type base damage replaces the damage field only when the flag is set
        // and an entity type is assigned.
        if (useCreatureEntityBaseDamage.Value && owner.EntityType)
        {
            dmg = owner.EntityType.BaseDamage;
        }

        // Reach is the sum of both distances, for example 1.0 + 0.1 = 1.1.
        CombatLogic.MeleeAttack(gameObject, targeter.CurrentTarget, attackDistance.Value + extraDistance.Value, dmg, false, hitForce.Value);

        owner.OnAttack();
    }
}
