/*
 * A trigger zone that, the first time a collider whose root carries PlayerObject enters, has Game
 * generate destinationLayer and move there.
 */
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone
{
    public class LayerExitPoint : MonoBehaviour
    {
        [SerializeField] CaveLayer destinationLayer;
        /// <summary>
        /// Latches on first activation so later trigger events cannot start a second cave
        /// generation.
        /// </summary>
        bool isActivated = false;
        
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (isActivated)
                return;

            if(collision.GetRootObject().GetComponent<PlayerObject>() != null)
            {
                isActivated = true;
                Game.GenerateAndGoToCave(destinationLayer);
            }
        }
    }
}
