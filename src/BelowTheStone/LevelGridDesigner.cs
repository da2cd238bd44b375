/*
 * Editor-time component that holds the 8×8 designer grid of BlockObjects along with block, floor
 * tile and size settings used for painting. It can hide the grid's BlockObjects from the Hierarchy
 * window, and it reapplies that choice on enable in edit mode so the saved flag and the objects
 * stay in step.
 */
using UnityEngine;
using Unity.Mathematics;
using BelowTheStone.LevelSystem;

namespace BelowTheStone
{
    /// <summary>
    /// This class is used inside of an ExecuteAlways script to live preview 
    /// dots on the in-hands designer grid.
    /// </summary>
    [ExecuteAlways]
    public class LevelGridDesigner : MonoBehaviour
    {
        /// <summary>
        /// New components start with an 8×8 grid.
        /// </summary>
        public Grid2D<BlockObject> grid = new Grid2D<BlockObject>(8, 8);

        public GameObject blockPrefab;
        
        public BlockType blockType;
        public FloorTileType floorTileType;
        
        public Vector2Int newSize;
        
        [SerializeField]
        private bool hideObjects = false;
        public bool HideObjects => hideObjects;

        private void OnEnable()
        {
            // Runs only outside play mode, so reloading the editor restores the hidden state saved
            // in hideObjects.
            if (Application.isPlaying == false)
            {
                UpdateObjectHideFlags();
            }
        }

        /// <summary>
        /// Runs from the component's context menu. It flips the flag and then applies it to every
        /// non-empty cell.
        /// </summary>
        [ContextMenu("Toggle BlockObjects Visible")]
        private void ToggleVisibleObjects()
        {
            hideObjects = !hideObjects;

            foreach (Vector2Int point in grid.Iterate())
            {
                BlockObject blockObj = grid[point];
                if (blockObj != null)
                {
                    // HideInHierarchy only hides the object from the Hierarchy window; it stays in
                    // the scene and keeps rendering.
                    blockObj.gameObject.hideFlags = hideObjects ? HideFlags.HideInHierarchy : HideFlags.None;
                }
            }
        }
        
        private void UpdateObjectHideFlags()
        {
            if (hideObjects)
                print("Block Objects Hidden");
            
            foreach (Vector2Int point in grid.Iterate())
            {
                BlockObject blockObj = grid[point];
                if (blockObj != null)
                {
                    blockObj.gameObject.hideFlags = hideObjects ? HideFlags.HideInHierarchy : HideFlags.None;
                }
            }
        }
    }
}
