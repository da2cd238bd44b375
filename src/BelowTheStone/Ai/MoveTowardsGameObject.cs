/*
 * Behavior Designer action that moves the creature toward a target object, either following its
 * transform or heading for where it stood at the start. It ends with Success on arrival or when
 * followDuration runs out. It also ends after the creature is hit, because the DamageReciever hit
 * event registered in OnAwake zeroes followTimer. On a conditional abort, the creature keeps going
 * in its current direction, up to an obstacle or for 3 units.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Move Towards GameObject")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class MoveTowardsGameObject : Action
    {
        [SerializeField]
        private float followDuration = -1.0f;

        [SerializeField]
        private SharedFloat moveSpeed = 2f;

        [SerializeField]
        private CharacterMover charMover;

        /// <summary>
        /// Should this creature constantly follow the target?
        /// </summary>
        [SerializeField]
        private bool alwaysFollow = true;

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
        private SharedGameObject targetObject;

        private Rigidbody2D rb;


        private float followTimer;


        // Awake is called when the script instance is being loaded.
        public override void OnAwake()
        {
            if (charMover == null)
            {
                charMover = gameObject.GetComponent<CharacterMover>();
            }
            rb = GetComponent<Rigidbody2D>();

            // The listener is added once per task instance in OnAwake; without a DamageReciever,
            // hits never cut the task short.
            DamageReciever damageReciever = GetComponent<DamageReciever>();
            if (damageReciever)
            {
                damageReciever.OnHitEvent.AddListener(StopFollowing);
            }
        }

        public void StopFollowing()
        {
            followTimer = 0;
        }

        public override void OnStart()
        {
            charMover.MoveSpeed = moveSpeed.Value;

            if (alwaysFollow)
            {
                charMover.FollowTarget(targetObject.Value.transform, usePathfinding);
            }
            else
            {
                charMover.MoveToLocation(targetObject.Value.transform.position, usePathfinding, true);
            }

            // A followDuration of zero or less means no time limit: followTimer starts at
            // float.MaxValue and is never counted down.
            followTimer = followDuration > 0 ? followDuration : float.MaxValue;
        }

        public override TaskStatus OnUpdate()
        {
            // Checked first so that a hit reported through StopFollowing ends the task on the next
            // tick.
            if (followTimer <= 0)
            {
                return TaskStatus.Success;
            }

            bool stopped;

            if (useCustomRange)
            {
                // The threshold is the larger of customRange and StopDistance.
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

            // With followDuration 2, the countdown runs for about two seconds of updates before
            // Success.
            if (followDuration > 0)
            {
                if (followTimer > 0)
                {
                    followTimer -= Time.deltaTime;
                    if (followTimer <= 0)
                    {
                        return TaskStatus.Success;
                    }
                }
            }

            // In follow mode, a destroyed or cleared target halts the mover and fails the task.
            if (alwaysFollow && targetObject.Value == null)
            {
                charMover.Halt();
                return TaskStatus.Failure;
            }
 
            return TaskStatus.Running; // Keep moving
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();

            // Casts with PhysUtil.RaycastIgnoreSelf along the current target velocity, passing the
            // own Rigidbody2D. A hit sends the creature to the hit point; otherwise it goes 3
            // units on in that direction.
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
