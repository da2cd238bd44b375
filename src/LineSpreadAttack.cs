/*
 * Fires a fan of attack lines from the agent toward its current target when the task starts. The
 * aim vector is scaled to attackLineDistance and then rotated about the Z axis once per line, so
 * the fan stays centred on the target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone;

public class LineSpreadAttack : Action
{
    AiTargeter targeter;
    public GameObject attackLinePrefab;
    public int lineCount;
    public int separationAngle;
    public float attackLineDistance;
    public float attackLineSpeed;
    public int damage;

    Quaternion currentLineRotation;

    public override void OnAwake()
    {
        targeter = GetComponent<AiTargeter>();
    }

    public override void OnStart()
    {
        Vector3 normalizedLineDirection = (targeter.CurrentTarget.transform.position - transform.position);
        normalizedLineDirection = normalizedLineDirection.normalized * attackLineDistance;

        float rotation = separationAngle * (lineCount - 1) / 2.0f;

        currentLineRotation = Quaternion.identity;
        for (int i = 0; i < lineCount; i++)
        {
            GameObject attackLine = Object.Instantiate(attackLinePrefab, Vector3.zero, Quaternion.identity, transform);
            attackLine.transform.position = this.transform.position;

            AttackLine line = attackLine.GetComponent<AttackLine>();

            currentLineRotation = Quaternion.AngleAxis(rotation, Vector3.forward);

            rotation = rotation - separationAngle;

            line.team = AttackLine.Team.enemy;
            line.attackVector = currentLineRotation * normalizedLineDirection;
            line.attackTraversalSpeed = attackLineSpeed;
            line.damage = damage;
        }
    }
}
