/*
 * Base component that stores the current frame index and clip name. SetSpriteIndex and SetClip
 * each store their value and call OnAnyUpdate, which subclasses override to redraw. These setters
 * do not call OnFrameUpdate or OnClipUpdate.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace BelowTheStone.Animation
{
    public class SpriteAnimationVisualReciever : MonoBehaviour
    {
        [SerializeField] protected int spriteIndex;
        [SerializeField] protected string clipName;

        public virtual void SetSpriteIndex(int spriteIndex)
        {
            this.spriteIndex = spriteIndex;
            OnAnyUpdate();
        }

        public virtual void SetClip(string clipName)
        {
            this.clipName = clipName;
            OnAnyUpdate();
        }

        protected virtual void OnFrameUpdate()
        {
            
        }

        protected virtual void OnClipUpdate()
        {
            
        }
        protected virtual void OnAnyUpdate()
        {
            
        }

    }
}
