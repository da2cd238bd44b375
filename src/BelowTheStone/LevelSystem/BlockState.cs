using System;
using UnityEngine;

namespace BelowTheStone.LevelSystem {
    [Serializable]
    public class BlockState {

        [SerializeField] BlockType blockType;
        [SerializeField] OreType oreType;

        /// <summary>
        /// Is block type air?
        /// </summary>
        public bool IsAir => BlockType.IsAir(blockType);
        /// <summary>
        /// Has no ore data present?
        /// </summary>
        public bool NoOre => oreType == null;
        /// <summary>
        /// Has ore data present?
        /// </summary>
        public bool HasOre => oreType != null;
        /// <summary>
        /// Returns what block type this is.
        /// </summary>
        public BlockType BlockData => blockType;
        /// <summary>
        /// Returns what ore type this is.
        /// </summary>
        public OreType OreData => oreType;

        public BlockState() {
            blockType = null;
            oreType = null;
        }

        public void SetAir() {
            BlockType airBlockType = Databases.Blocks.AIR;
            blockType = airBlockType;
            oreType = null;
        }

        /// <summary>
        /// Sets this to the block type, and IF it is air will set the ore to none automatically.
        /// </summary>
        /// <param name="block"></param>
        public void SetBlock(BlockType block) {
            if(block == null)
                throw new ArgumentNullException("block", "Can't set block type to null");

            blockType = block;
            if(block == Databases.Blocks.AIR) {
                SetOre(null);
            }

        }

        /// <summary>
        /// Sets the ore type.
        /// </summary>
        /// <param name="ore"> Can be null. </param>
        public void SetOre(OreType ore) {
            oreType = ore;
        }
    }
}
