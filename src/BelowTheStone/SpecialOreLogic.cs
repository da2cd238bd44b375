/*
 * Gives a block a hit hook. RegisterLogic records the owning BlockObject and block position.
 * HitOre raises OnBlockHit for listeners such as WeakWall. DetachFromBlock asks the owner to drop
 * this logic, so RegisterLogic must run before it.
 */
using System;
using BelowTheStone.LevelSystem;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BelowTheStone
{
    public class SpecialOreLogic : MonoBehaviour
    {
        public event Action OnBlockHit;

        private BlockPosition blockPosition;
        public BlockPosition BlockPosition { get => blockPosition; set => blockPosition = value; }
        
        private BlockObject parentBlockObject;

        public void RegisterLogic(BlockObject parentBlockObject, BlockPosition blockPosition)
        {
            this.parentBlockObject = parentBlockObject;
            this.blockPosition = blockPosition;
        }

        public void HitOre()
        {
            // Does nothing when no listener is subscribed.
            OnBlockHit?.Invoke();
        }

        public void DetachFromBlock()
        {
            parentBlockObject.DetachSpecialOreLogic();
        }
    }
}
