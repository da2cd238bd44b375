/*
 * Behavior Designer action that sends the creature to a shared point once per start and succeeds
 * when it is close enough. Arrival means the mover's ReachedTarget, or, with useCustomRange, a
 * DistanceToTarget within the larger of customRange and StopDistance. On a conditional abort, the
 * creature keeps moving along its current target velocity, up to an obstacle or for 3 units.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Move Towards Point")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class MoveTowardsPoint : Action
    {
        [SerializeField]
        private float followDuration = -1.0f;

        [SerializeField]
        private SharedFloat moveSpeed = 2f;

        [SerializeField]
        private CharacterMover charMover;

        /// <summary>
        /// Should the creature use the pathfinding system to get to the target?
        /// </summary>
        [SerializeField]
        private bool usePathfinding = true;

        [SerializeField]
        private bool useCustomRange;

        [SerializeField]
        private SharedFloat customRange;

        [SerializeField]
        private SharedVector2 targetPoint;

        private Rigidbody2D rb;


        // Awake is called when the script instance is being loaded.
        public override void OnAwake()
        {
            if (charMover == null)
            {
                charMover = gameObject.GetComponent<CharacterMover>();
            }
            rb = GetComponent<Rigidbody2D>();
        }

        public override void OnStart()
        {
            charMover.MoveSpeed = moveSpeed.Value;

            // The point is read only here, so later changes to targetPoint do not redirect a
            // running task.
            charMover.MoveToLocation(targetPoint.Value, usePathfinding, true);
        }

        public override TaskStatus OnUpdate()
        {
            bool stopped;

            if (useCustomRange)
            {
                stopped = charMover.DistanceToTarget <= Mathf.Max(customRange.Value, charMover.StopDistance);
            }
            else
            {
                stopped = charMover.ReachedTarget;
            }

            if (stopped)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running; // Keep moving
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();

            // With a target velocity of (0,2) and nothing hit, the new destination is 3 units
            // above the creature.
            RaycastHit2D hit = PhysUtil.RaycastIgnoreSelf(transform.position, charMover.TargetVelocity.normalized, rb);
            if (hit)
            {
                charMover.MoveToLocation(hit.point, usePathfinding, true);
            }
            else
            {
                charMover.MoveToLocation((Vector2)transform.position + charMover.TargetVelocity.normalized * 3.0f, usePathfinding, true);
            }
        }
    }
}
