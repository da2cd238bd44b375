/*
 * Holds one animation frame's sprite index, serialized so clip assets can store frames;
 * SetSpriteIndex changes the index.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BelowTheStone.Animation
{
    [System.Serializable]
    public class SpriteAnimationFrame
    {
        [SerializeField]
        private int spriteIndex;

        private UnityEvent OnFrameEvent = null;

        public void SetSpriteIndex(int spriteIndex)
        {
            this.spriteIndex = spriteIndex;
        }

        public int SpriteIndex => spriteIndex;
    }
}
