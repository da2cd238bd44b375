/*
 * Behavior-tree action that picks a point a random distance along a shared direction, pulled back
 * from obstacles, and stores it in chosenPosition. The point must be inside the level, in air and
 * reachable by pathfinding. Up to ten random distances are tried before it reports Failure.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [TaskCategory("Below The Stone")]
    [TaskName("Choose World Position")]
    public class ChooseWorldPosition : Action
    {
        [SerializeField]
        private SharedVector2 direction;

        [SerializeField]
        private SharedFloat distanceMin = 1f;
        [SerializeField]
        private SharedFloat distanceMax = 2f;

        [SerializeField]
        private SharedVector2 chosenPosition;

        private Rigidbody2D rb;

        public override void OnAwake()
        {
            rb = GetComponent<Rigidbody2D>();
        }
        public override TaskStatus OnUpdate()
        {
            for (int i = 0; i < 10; i++)
            {
                float length = Rand.Range(distanceMin.Value, distanceMax.Value);
                Vector2 position = (Vector2)transform.position + (direction.Value.normalized * length);
                RaycastHit2D hitInfo = PhysUtil.RaycastIgnoreSelf(transform.position, direction.Value.normalized * length, rb);
                // An obstacle within distanceMax moves the point 0.5 units short of it, e.g. a hit
                // at 1.3 gives a length of 0.8.
                if (hitInfo && hitInfo.distance <= distanceMax.Value)
                {
                    length = hitInfo.distance - 0.5f;
                    position = (Vector2)transform.position + (direction.Value.normalized * length);
                }

                // The random length changes on each attempt, so a retry can land on a different
                // cell.
                if (IsPositionValid(position))
                {
                    chosenPosition.Value = position;
                    return TaskStatus.Success;
                }
            }
            return TaskStatus.Failure;
        }

        bool IsPositionValid(Vector2 targetPosition)
        {
            bool result;
            if (!LevelManager.CurrentLevel.IsPointInLevel(targetPosition))
            {
                result = false;
                return result;
            }
            if (!LevelManager.CurrentLevel.GetBlockState(new BlockPosition(targetPosition)).IsAir)
            {
                result = false;
                return result;
            }
            AiPath path = new AiPath();
            // Reachability decides success; the computed path is discarded.
            PathfindingManager.Result findPath = PathfindingManager.FindPath(this.transform.position, targetPosition, ref path);
            if (findPath == PathfindingManager.Result.success)
            {
                result = true;
                return result;
            }
            result = false;
            return result;
        }

    }

}
