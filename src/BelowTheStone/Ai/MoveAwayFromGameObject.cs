/*
 * Behavior Designer action that backs the creature away from a target object for a while. Every
 * move order aims at the point 1.5 units straight away from the target. OnStart issues the first
 * order and resets the countdown. OnUpdate sends a new order every 0.25 s, can keep the creature
 * facing the target, and returns Success when followDuration runs out.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Move Away From GameObject")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class MoveAwayFromGameObject : Action
    {
        /// <summary>
        /// Seconds of retreat before Success; zero or less keeps the task Running until something
        /// else stops it.
        /// </summary>
        [SerializeField]
        private float followDuration = 1.0f;
        public float retreatSpeed = 1.0f;

        public bool faceTowardsTarget = true;

        [SerializeField]
        private CharacterMover charMover;

        /// <summary>
        /// Should the creature use the pathfinding system to get to the target?
        /// </summary>
        public bool usePathfinding = false;

        public SharedGameObject targetObject;

        private float followTimer;
        private float updatePathTimer;

        private CreatureObject creature;
        private Rigidbody2D rb;

        public override void OnAwake()
        {
            if (charMover == null)
            {
                charMover = gameObject.GetComponent<CharacterMover>();
            }
            rb = GetComponent<Rigidbody2D>();
            creature = GetComponent<CreatureObject>();
        }

        public override void OnStart()
        {
            followTimer = followDuration;

            UpdateMovement();
        }

        public override TaskStatus OnUpdate()
        {
            // A missing target ends the task with Failure before anything reads its position.
            if (targetObject == null || targetObject.Value == null)
            {
                return TaskStatus.Failure;
            }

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

            if (creature && faceTowardsTarget)
            {
                Vector3 direction = (targetObject.Value.transform.position - transform.position).normalized;
                creature.FacingDirection = direction;
            }

            // updatePathTimer adds up frame time and is cleared each time a new move order goes
            // out.
            updatePathTimer += Time.deltaTime;
            if (updatePathTimer >= 0.25f)
            {
                updatePathTimer = 0;
                UpdateMovement();
            }

            return TaskStatus.Running;
        }

        private void UpdateMovement()
        {
            // With the creature at (0,0) and the target at (2,0), the direction is (1,0) and the
            // destination is (-1.5,0).
            Vector3 direction = (targetObject.Value.transform.position - transform.position).normalized;
            charMover.MoveSpeed = retreatSpeed;
            charMover.MoveToLocation(transform.position - direction * 1.5f, usePathfinding, true);
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();
        }
    }
}
