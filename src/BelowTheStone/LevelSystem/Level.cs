/*
 * Holds the live state of one level: the chunk grid, the cracked blocks, and a square walkability
 * grid mirrored into PathfindingManager. SetBlock updates a block's state, flags a loaded chunk
 * for a collider rebuild, records the position in blocksToUpdate and sets walkability. CrackBlock
 * applies damage through CrackedBlocks, then reacts to its last decayed, broken and changed
 * cracks. A broken block goes to BreakBlock, which drops ore items and sets the block to air
 * through SetBlock.
 */
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.LevelSystem;
using BelowTheStone.Databases;
using BelowTheStone.Tiles;

namespace BelowTheStone.LevelSystem
{
    /// <summary>
    /// Contains the current level data, such as blocks.
    /// </summary>
    public class Level
    {
        public readonly LevelGrid levelGrid;

        private readonly CrackedBlocks crackedBlocks;

        private bool[,] walkableGrid;

        /// <summary>
        /// Filled only for chunks with a loaded ChunkObject; nothing in this class removes entries.
        /// </summary>
        public readonly HashSet<BlockPosition> blocksToUpdate = new(64);

        public Level( int levelSizeInChunks, ChunkPosition originChunk ) {
            levelGrid = new LevelGrid( levelSizeInChunks, originChunk );
            crackedBlocks = new CrackedBlocks( this );
            
            // The side length in blocks is levelSizeInChunks × 8, so 16 chunks give a 128 by 128
            // grid, all unwalkable until blocks are set.
            walkableGrid = new bool[levelSizeInChunks * Chunk.CHUNK_SIZE, levelSizeInChunks * Chunk.CHUNK_SIZE];
            
            for (int y = 0; y < levelSizeInChunks * Chunk.CHUNK_SIZE; y++)
            {
                for (int x = 0; x < levelSizeInChunks * Chunk.CHUNK_SIZE; x++)
                {
                    walkableGrid[x, y] = false;
                }
            }

            // Passed by ref, so PathfindingManager gets this field itself rather than a copy of
            // its value.
            PathfindingManager.Setup(ref walkableGrid);
        }


        #region Level Data Management

        public Chunk GetChunk(ChunkPosition chunkPosition) => levelGrid.GetChunk(chunkPosition);

        /// <summary>
        /// Sets the block in the given position to the given data.
        /// </summary>
        public void SetBlock(BlockPosition pos, BlockTileData tile, BlockType block) {
            tile.BlockState.SetBlock(block);

            var chunk = levelGrid.GetChunk(pos);
            var chunkObject = chunk.LoadedChunkObject;
            // Unloaded chunks skip the collider flag and the update set; ChunkLoader rebuilds
            // their objects from data when they load.
            if( chunkObject != null ) {
                chunkObject.MarkChunkModified();

                blocksToUpdate.Add( pos );
            }
            
            // A null block counts as air, so either one makes the tile walkable.
            SetTileWalkable(block == null || block == Blocks.AIR, pos.x, pos.y);
        }

        public BlockTileData GetTile(BlockPosition blockPosition) => levelGrid.GetBlockTile( blockPosition );

        public BlockState GetBlockState(BlockPosition blockPosition) => levelGrid.GetBlock( blockPosition );

        #endregion

        #region Block Breaking


        /// <summary>
        /// Damages the block at the given position.
        /// How much damage it does is determined by the block's hardness.
        /// </summary>
        /// <returns>True if the block broke.</returns>
        public bool CrackBlock(BlockPosition blockPos, float damage) {
            bool brokenBlock = false;

            // When this is null, the hit effect is skipped but the damage is still applied.
            var blockObject = levelGrid.TryGetBlockObject( blockPos );

            crackedBlocks.CrackBlock( blockPos, damage );

            if( blockObject != null )
                blockObject.HitBlockObject();

            var lastDecayedCrack = crackedBlocks.LastDecayedCrack;
            if( lastDecayedCrack != null ) {
                var obj = levelGrid.TryGetBlockObject( lastDecayedCrack.Position );
                if( obj != null ) {
                    // A decayed crack at zero damage clears the crack sprite with index -1;
                    // otherwise the sprite follows the remaining damage.
                    if( lastDecayedCrack.BlockDamage == 0 ) {
                        obj.SetCrackIndex( -1 );
                    } else {
                        obj.SetCrackBasedOnDamage( lastDecayedCrack.BlockDamage );
                    }
                }
            }

            var lastBroken = crackedBlocks.LastBrokenBlock;
            if( lastBroken != null ) {
                // The broken position comes from CrackedBlocks, and the method returns true
                // whenever CrackedBlocks reports one.
                BreakBlock( lastBroken.Position );
                brokenBlock = true;
            }

            var lastChanged = crackedBlocks.LastChangedCrack;
            if( crackedBlocks.LastChangedCrack != null )
                levelGrid.TryGetBlockObject( lastChanged.Position )?.SetAndAnimateCrack( lastChanged.BlockDamage );

            return brokenBlock;
        }

        public BlockCrackData FindCrack(BlockPosition blockPos) {
            return crackedBlocks.FindCrackData( blockPos );
        }

        /// <summary>
        /// Positions outside the level are ignored. The mined event fires with the tile before it
        /// becomes air, so listeners still see the broken block and its ore.
        /// </summary>
        public void BreakBlock(BlockPosition blockPosition) {
            if (!levelGrid.IsBlockPositionInLevel(blockPosition))
            {
                return;
            }

            BlockTileData tile = levelGrid.GetBlockTile(blockPosition);

            GameEvents.OnPlayerMined.Invoke(tile);
            
            if(tile.BlockState.HasOre)
            {
                Vector2 blockPos = blockPosition.BlockCenterPosition;
                BelowTheStone.Util.ItemStackPicker itemDrop = tile.BlockState.OreData.ItemDrop;
                
                int dropCount = itemDrop.PickStackSize();
                for (int i = 0; i < dropCount; i++)
                {
                    // Each item is spawned singly at the block centre, jittered by -0.2 to 0.2
                    // horizontally and by 0 to 0.4 upward (0.1 plus -0.1 to 0.3).
                    GameUtil.SpawnItem(blockPos + new Vector2(Random.Range(-0.2f, 0.2f), 0.1f + Random.Range(-0.1f, 0.3f) ), itemDrop.ItemType, 1);
                }
            }

            // Going through SetBlock keeps walkability and the chunk collider in step with the
            // change.
            SetBlock(blockPosition, tile, Blocks.AIR);

            // Spawn break or death particles
            levelGrid.TryGetBlockObject( blockPosition )?.SpawnBreakParticles( );
        }

        #endregion

        #region Entity Accessors

        public EntityData GetEntityAtBlock(BlockPosition blockPos) {
            return levelGrid.GetEntityAtBlock( blockPos );
        }

        #endregion

        public bool IsPointInLevel(Vector2 point)
        {
            return levelGrid.IsPointInLevel(point);
        }

        public void SetTileWalkable(bool walkable, int tileX, int tileY)
        {
            // Negative position has to be compensated out to fit in the grid
            // NOTE: Using tile X Y as in grid space positions to make things easier to visualize for pathfinding purposes

            int xMax = walkableGrid.GetLength(0) / 2;

            // Coordinates from -half to half - 1 map to indices 0 to size - 1 on both axes, and
            // the x length is reused for y because the grid is square. For a 128-wide grid, tile
            // (-64, 10) maps to index (0, 74).
            walkableGrid[tileX + xMax, tileY + xMax] = walkable;

            PathfindingManager.SetNodeWalkable(walkable, tileX + xMax, tileY + xMax);
        }

        public bool IsTileWalkable(int tileX, int tileY)
        {
            // Points outside the level report unwalkable instead of indexing out of range.
            if (!IsPointInLevel(new Vector2(tileX, tileY)))
            {
                return false;
            }
            
            int xMax = walkableGrid.GetLength(0) / 2;
            
            return walkableGrid[tileX + xMax, tileY + xMax];
        }

        internal void OnLevelGenerationFinished()
        {
            
        }
    }
}
