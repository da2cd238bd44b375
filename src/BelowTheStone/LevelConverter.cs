/*
 * On Start, converts the hand-built designer grid into a runtime Level. Each placed BlockObject
 * sets the block state and floor tile for the tile at the same x, y. A tile is marked walkable
 * when its cell is empty or its block is air. The new level becomes LevelManager's current level
 * before the manager is enabled. When SceneMove is set, the cave scene is loaded on top of this
 * one and the game state is switched to tutorial.
 */
using System;
using System.Collections.Generic;
using BelowTheStone;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BelowTheStone
{
    public class LevelConverter : MonoBehaviour
    {
        public bool SceneMove=true;
        public LevelGridDesigner LevelDesigner;
        public List<GameObject> TEMP_ItemsToDeleteOnRun;

        /// <summary>
        /// Static, so the converted level stays reachable after this component's scene is changed.
        /// </summary>
        public static Level generatedLevel;
        // Start is called before the first frame update
        void Start()
        {
            // Each map chunk is 8x8.
            int chunkLength = 8;
            // Generate a grid that is twice the size of the map. World is 8x8 blocks.
            chunkLength *= 2;
            
            // chunkLength ends at 16, so the Level is given 16 and a start chunk of (-8, -8),
            // which is world block (-64, -64).
            generatedLevel = new Level(chunkLength, new ChunkPosition(-chunkLength / 2,-chunkLength / 2));
            
            for (int y = 0; y < this.LevelDesigner.grid.Height; y++)
            {
                for (int x = 0; x < this.LevelDesigner.grid.Width; x++)
                {
                    // Designer cell (x, y) is written to block position (x, y), with no offset.
                    BlockObject obj = this.LevelDesigner.grid[x, y];
                    
                    // When the object is null, don't bother with any of the others.
                    if (obj != null)
                    {
                        // Set the blocktype in the array.
                        BlockTileData t = generatedLevel.GetTile(new BlockPosition(x,y));

                        var blockState = t.BlockState;
                        blockState.SetBlock(obj.RenderedBlock);

                        FloorTileType floorTile = obj.RenderedBlock.FloorTile;

                        // The block's own floor tile wins; the BlockObject's rendered floor tile
                        // is used only when the block has none.
                        var floorTileType = floorTile != null ? floorTile : obj.RenderedFloorTile;
                        
                        t.FloorTile = floorTileType;

                        // Set the levels walkable grid.
                        if(BlockType.IsAir((BlockType)obj.RenderedBlock))
                        {
                            generatedLevel.SetTileWalkable(true, x, y);
                        }
                        else
                        {
                            generatedLevel.SetTileWalkable(false, x, y);
                        }
                    }
                    else
                    {
                        // Empty designer cells count as walkable.
                        generatedLevel.SetTileWalkable(true, x, y);
                    }
                }
            }
            
            foreach (var item in TEMP_ItemsToDeleteOnRun)
            {
                Destroy(item);
            }
            
            // Assigned before LevelManager is enabled, so the manager has a level when it starts
            // running.
            LevelManager.CurrentLevel = generatedLevel;
            LevelManager.Instance.enabled = true;

            if (SceneMove)
            {
                foreach (var item in TEMP_ItemsToDeleteOnRun)
                {
                    Destroy(item);
                }
                // Additive loading keeps this scene and the converted level loaded under the cave
                // scene.
                SceneManager.LoadScene(BelowTheStoneMainLogic.GetSceneName(GameState.Type.cave), LoadSceneMode.Additive);
                BelowTheStoneMainLogic.SetCurrentGameState(GameState.Type.tutorial);
            }
        }
    }
}
