/*
 * Behavior-tree action that searches along a shared direction for a minable block with a reachable
 * empty cell next to it. It writes the block center to position and a standing point to
 * movePosition. OnUpdate tests the cell one direction-length away, then steps one unit at a time
 * until the distance passes maxSearchDistance. TryTargetPosition vets each block, and
 * TryMovementBlockPosition checks each candidate standing cell with a pathfinding query from the
 * creature. The search fails at once when the first cell holds a solid block that cannot be mined.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [TaskCategory("Below The Stone")]
    [TaskName("Choose Block Position")]
    public class ChooseBlockPosition : Action
    {
        [SerializeField]
        private SharedVector2 direction;

        [SerializeField]
        private SharedVector2 movePosition;

        [SerializeField]
        private SharedVector2 position;

        [SerializeField]
        private SharedFloat maxSearchDistance;

        private CreatureObject owner;

        public override void OnAwake()
        {
            owner = GetComponent<CreatureObject>();
        }

        public override TaskStatus OnUpdate()
        {
            Vector2 currentTargetPosition = (Vector2)transform.position + direction.Value;

            if (TryTargetPosition(currentTargetPosition))
            {
                return TaskStatus.Success;
            }


            BlockPosition targetBlockPosition = new BlockPosition(currentTargetPosition);

            BlockState state = LevelManager.CurrentLevel.GetBlockState(targetBlockPosition);
            // Air is passed over so the search can continue beyond it, but a solid unminable block
            // in the first cell ends the search.
            if (!state.IsAir && !state.BlockData.CanMine)
            {
                return TaskStatus.Failure;
            }

            float currentDistance = Vector2.Distance(transform.position, currentTargetPosition);

            // The step happens before the test, so the last block tried can lie up to one unit
            // past the limit: with direction (1,0), a max of 3 and the first cell at distance 1,
            // the cells at 2, 3 and 4 are tried.
            while (currentDistance <= maxSearchDistance.Value)
            {
                currentTargetPosition += direction.Value.normalized;
                if (TryTargetPosition(currentTargetPosition))
                {
                    return TaskStatus.Success;
                }

                currentDistance = Vector2.Distance(transform.position, currentTargetPosition);
            }

            return TaskStatus.Failure;
        }

        private static bool BlockStateIsGood(BlockState blockState)
        {
            return !blockState.IsAir && blockState.BlockData.CanMine;
        }

        private bool TryTargetPosition(Vector2 targetPosition)
        {
            BlockPosition targetBlockPosition = new BlockPosition(targetPosition);
            bool result;
            if (!LevelManager.CurrentLevel.levelGrid.IsBlockPositionInLevel(targetBlockPosition))
            {
                result = false;
                return result;
            }
            BlockState state = LevelManager.CurrentLevel.GetBlockState(targetBlockPosition);
            if (state.IsAir || !state.BlockData.CanMine)
            {
                result = false;
                return result;
            }

            // Standing cells are tried in this order: the side facing back along the direction,
            // then above, below, left and right, and the first reachable one wins. The back-side
            // cell is the one holding the point 0.75 times the direction behind the block center,
            // e.g. the cell to the left when the direction is (1,0).
            if (TryMovementBlockPosition(new BlockPosition(targetBlockPosition.BlockCenterPosition + this.direction.Value * -0.75f)))
            {
                position.Value = targetBlockPosition.BlockCenterPosition;
                // The standing point sits 0.75 from the block center toward the chosen neighbor.
                movePosition.Value = position.Value + direction.Value * -0.75f;
                return true;
            }

            if (TryMovementBlockPosition(targetBlockPosition.Above))
            {
                position.Value = targetBlockPosition.BlockCenterPosition;
                movePosition.Value = position.Value + Vector2.up * 0.75f;
                return true;
            }

            if (TryMovementBlockPosition(targetBlockPosition.Below))
            {
                position.Value = targetBlockPosition.BlockCenterPosition;
                movePosition.Value = position.Value + Vector2.up * -0.75f;
                return true;
            }

            if (TryMovementBlockPosition(targetBlockPosition.Left))
            {
                position.Value = targetBlockPosition.BlockCenterPosition;
                movePosition.Value = position.Value + Vector2.right * -0.75f;
                return true;
            }

            if (TryMovementBlockPosition(targetBlockPosition.Right))
            {
                position.Value = targetBlockPosition.BlockCenterPosition;
                movePosition.Value = position.Value + Vector2.right * 0.75f;
                return true;
            }

            return false;
        }

        private bool TryMovementBlockPosition(BlockPosition movementBlockPosition)
        {
            if (!LevelManager.CurrentLevel.levelGrid.IsBlockPositionInLevel(movementBlockPosition))
            {
                return false;
            }

            if (!LevelManager.CurrentLevel.GetBlockState(movementBlockPosition).IsAir)
            {
                return false;
            }

            // Each candidate runs a full pathfinding query, so one block can cost up to five
            // searches. The path itself is discarded and only success matters.
            AiPath path = new AiPath();

            PathfindingManager.Result result = PathfindingManager.FindPath(transform.position, movementBlockPosition.BlockCenterPosition, ref path);
            if (result == PathfindingManager.Result.success)
            {
                return true;
            }

            return false;
        }
    }

}
