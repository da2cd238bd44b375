/*
 * Tracks the damage built up on one block against that block's hardness. Damage is capped at
 * hardness, and reaching the cap marks the block broken. A reversal removes a quarter of hardness
 * but never goes below zero.
 */
using UnityEngine;

namespace BelowTheStone.LevelSystem {
    public class BlockCrackData {
        BlockPosition position;
        float blockDamage;
        int hardness;

        const float BlockReversalFactor = 4f;

        public BlockCrackData(BlockPosition blockPosition, int blockHardness) {
            BlockPosition newPosition = blockPosition;
            int newHardness = blockHardness;

            position = newPosition;
            blockDamage = 0;
            hardness = newHardness;
        }

        public BlockPosition Position => position;

        public bool IsBlockBroken => blockDamage >= hardness;

        public float BlockDamage => blockDamage;

        public void DamageBlock(float damage) {
            blockDamage = Mathf.Min(blockDamage + damage, hardness);
        }

        public void ReverseBlockDamage() {
            // Example: hardness 8 removes 2 per call, so damage 5 goes to 3, then 1, then 0.
            blockDamage = Mathf.Max(blockDamage - (hardness/BlockReversalFactor), 0f);
        }
    }
}
