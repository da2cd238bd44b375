/*
 * Behavior Designer action that cracks the level block at a shared position and reports whether
 * that worked.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BelowTheStone.LevelSystem;
using BehaviorDesigner.Runtime;

namespace BelowTheStone.Ai
{
    /// <summary>
    /// Like melee attack but it only damages blocks :)
    /// </summary>
    [BehaviorDesigner.Runtime.Tasks.TaskName("Mine Block")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class MineBlock : Action
    {
        [SerializeField]
        private SharedVector2 mineDirection;

        [SerializeField]
        private SharedVector2 minePosition;

        [SerializeField]
        private SharedFloat attackDistance = 1.0f;
        [SerializeField]
        private SharedFloat extraDistance = 0.1f;

        public override TaskStatus OnUpdate()
        {
            // minePosition is converted to a BlockPosition on each update, so the task always uses
            // the shared value's current contents.
            BlockPosition blockPos = new BlockPosition(minePosition.Value);
            // An air block gives Failure with no crack. A solid block is cracked with a fixed 3,
            // and CrackBlock's result decides between Success and Failure.
            if (!LevelManager.CurrentLevel.GetBlockState(blockPos).IsAir)
            {
                if (LevelManager.CurrentLevel.CrackBlock(blockPos, 3f))
                {
                    return TaskStatus.Success;
                }
                else
                {
                    return TaskStatus.Failure;
                }
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
