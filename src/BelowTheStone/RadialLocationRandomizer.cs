/*
 * Moves this object once to a random point in a ring around rootObject, or around the origin when
 * no root is set. Each frame before success it tries one point. The point is accepted only if the
 * box's four corners and its center all land on existing tiles that pass the wall and water
 * checks. After success the component disables itself.
 */
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone
{
    public class RadialLocationRandomizer : MonoBehaviour
    {
        [SerializeField]
        private Transform rootObject;
        [SerializeField]
        private float minimumRadius = 1.0f;
        [SerializeField]
        private float maximumRadius = 2.0f;
        [SerializeField]
        private Vector2 size;
        
        [SerializeField]
        private bool avoidWalls = true;

        [SerializeField]
        private bool avoidWater = true;

        /// <summary>
        /// Once true, the next Update turns the component off, so only one placement happens.
        /// </summary>
        private bool positionValid = false;

        Vector3[] pointsToCheck = new Vector3[5];
        
        private void Update()
        {
            if (positionValid)
            {
                this.enabled = false;
                return;
            }

            // Don't run if level doesn't exist yet.
            if (!LevelManager.LevelExists)
            {
                return;
            }
            
            // The distance is drawn between minimumRadius and maximumRadius, so with the defaults
            // the point lies 1 to 2 units from the root.
            Vector3 pos = (rootObject != null ? rootObject.position : Vector3.zero)
                          + (Vector3)Rand.OnUnitCircle() * Random.Range(minimumRadius, maximumRadius);

            // top left corner.
            pointsToCheck[0] = pos + new Vector3(-size.x / 2.0f, (size.y / 2.0f));
            // top right corner.
            pointsToCheck[1] = pos + new Vector3(size.x / 2.0f, (size.y / 2.0f));
            // bottom right corner.
            pointsToCheck[2] = pos + new Vector3(size.x / 2.0f, -(size.y / 2.0f));
            // bottom left corner.
            pointsToCheck[3] = pos + new Vector3(-size.x / 2.0f, -(size.y / 2.0f));
            
            // center
            pointsToCheck[4] = pos;

            // Any failing point ends this attempt and a new point is tried next frame; blocks
            // between the sample points are not checked.
            for (int i = 0; i < pointsToCheck.Length; i++)
            {
                var blockData = LevelManager.CurrentLevel?.GetTile(new BlockPosition(pointsToCheck[i]));

                // A missing tile or a missing current level rejects the point whether or not the
                // avoid flags are set.
                if (blockData == null)
                {
                    return;
                }
                
                if (blockData.BlockState.IsAir == false && avoidWalls)
                {
                    return;
                }
                
                if (blockData.WaterTile != null && avoidWater)
                {
                    return;
                }
            }

            positionValid = true;
            this.transform.position = pos;
            
        }
    }
}
