/*
 * Acts as the scene object for one chunk: on Awake it creates an 8 by 8 grid of BlockObject
 * children at local offsets matching their grid coordinates. ChunkManager reuses pooled instances,
 * and ChunkLoader reassigns their ChunkPosition and block contents. Block edits call
 * MarkChunkModified, so the composite collider is regenerated at most once per frame in Update.
 */
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.LevelSystem.LevelGen;

namespace BelowTheStone.LevelSystem
{
    public class ChunkObject : MonoBehaviour
    {
        [SerializeField]
        GameObject blockPrefab;
    
        private ChunkPosition chunkPosition;
    
        private bool levelDataChanged;
    
        private CompositeCollider2D compCollider;
    
        private Grid2D<BlockObject> blockObjects;
    
        public IReadOnlyList<BlockObject> ReadOnlyBlockObjects => blockObjects;

        private AudioEditorPlayer ambientSound;

        public ChunkPosition ChunkPosition { set => chunkPosition = value; get => chunkPosition; }

        private void Awake()
        {
            
            compCollider = GetComponent<CompositeCollider2D>();
            
            GenerateBlockObjects();
        }

        private void OnDrawGizmos()
        {
            GizmosEx.PushGizmoColor(Color.green);
            // The outline size matches CHUNK_SIZE in world units, since each block sits one unit
            // apart.
            GizmosEx.DrawRectangle(transform.position, new Vector2(8f, 8f));
            GizmosEx.PopGizmoColor();
        }
        
        /// <summary>
        /// Merges any number of MarkChunkModified calls within a frame into one geometry rebuild.
        /// </summary>
        public void Update()
        {
            if( levelDataChanged ) {
                levelDataChanged = false;
                GenerateCollider();
            }
        }
        

        public void MarkChunkModified() {
            levelDataChanged = true;
        }

        public void OnChunkLoaded()
        {
        }

        public void OnChunkUnloaded()
        {
        }

        #region Get block methods
        
        /// <summary>
        /// Takes a flat index from 0 to BLOCKS_PER_CHUNK - 1, as used by ChunkLoader.UnloadChunk.
        /// </summary>
        public BlockObject GetBlock(int blockChunkIndex)
        {
            return blockObjects[blockChunkIndex];
        }

        public BlockObject GetBlock(BlockPosition localBlock)
        {
            return blockObjects[localBlock.x, localBlock.y];
        }

        #endregion

        /// <summary>
        /// Requires a CompositeCollider2D on the prefab, since the component is fetched in Awake.
        /// </summary>
        public void GenerateCollider()
        {
            compCollider.GenerateGeometry();
        }

        private void GenerateBlockObjects()
        {
            blockObjects = new Grid2D<BlockObject>(8, 8);
        
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    GameObject newBlock = Instantiate(blockPrefab, Vector2.zero, Quaternion.identity, transform);
                    // Column j is x and row i is y, so blockObjects[x, y] sits at local position
                    // (x, y).
                    newBlock.transform.localPosition = new Vector2(j, i);
                    blockObjects[j, i] = newBlock.GetComponent<BlockObject>();
                }
            }
        }
    }
}
