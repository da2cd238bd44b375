/*
 * Behavior Designer action that walks the creature a short step along its facing direction and
 * cracks a solid block just ahead. OnStart sets the move speed and issues the first step through
 * PickDirectionAndMove. Each OnUpdate probes the block in front and returns Success after cracking
 * a solid one. Otherwise it issues the step again, reports Failure once the mover has stopped, and
 * stays Running until then.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Move And Melee Attack")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class MoveAndMeleeAttack : Action
    {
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

        public SharedFloat attackDistance = 0.5f;
        public SharedFloat extraDistance = 0.1f;

        public SharedBool pickaxe = false;


        private CreatureObject owner;
        private Vector2 moveDirection;

        public override void OnAwake()
        {
            if (charMover == null)
            {
                charMover = gameObject.GetComponent<CharacterMover>();
            }

            owner = GetComponent<CreatureObject>();
        }

        public override void OnStart()
        {
            charMover.MoveSpeed = moveSpeed.Value;

            PickDirectionAndMove();
        }

        public override TaskStatus OnUpdate()
        {
            bool stopped;

            if (useCustomRange)
            {
                // A customRange below the mover's StopDistance has no effect, because the larger
                // of the two is the threshold.
                stopped = charMover.DistanceToTarget <= Mathf.Max(customRange.Value, charMover.StopDistance);
            }
            else
            {
                stopped = charMover.ReachedTarget;
            }

            // Probes attackDistance plus extraDistance ahead, 0.6 units with the defaults, just
            // past the 0.5-unit move target. stopped was measured before this tick's new move
            // order.
            BlockPosition blockPos = new BlockPosition((Vector2)transform.position + moveDirection * (attackDistance.Value + extraDistance.Value));
            if (!LevelSystem.LevelManager.CurrentLevel.GetBlockState(blockPos).IsAir)
            {
                LevelSystem.LevelManager.CurrentLevel.CrackBlock(blockPos, 3f);
                // Success follows any crack attempt, whatever CrackBlock returns.
                return TaskStatus.Success;
            }
            PickDirectionAndMove();

            if (stopped)
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Running;
        }

        private void PickDirectionAndMove()
        {
            // Uses the creature's facing, or Rand.OnUnitCircle() when the facing is zero, so the
            // step never has a zero direction.
            moveDirection = owner.FacingDirection;
            if (moveDirection.x == 0 && moveDirection.y == 0)
            {
                moveDirection = Rand.OnUnitCircle();
            }

            charMover.MoveToLocation(
                (Vector2)transform.position + moveDirection * attackDistance.Value,
                usePathfinding, true);
        }
    }
}
