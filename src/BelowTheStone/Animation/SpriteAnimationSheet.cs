/*
 * Asset that maps clip names to SpriteAnimationClip data. OnValidate forwards validation to each
 * clip, passing this sheet and the clip's key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Animation
{
    public class SpriteAnimationSheet : ScriptableObject
    {
        [SerializeField] private UDictionary<string, SpriteAnimationClip> animationClips =
            new UDictionary<string, SpriteAnimationClip>();

        public UDictionary<string, SpriteAnimationClip> AnimationClips
        {
            get { return animationClips; }
        }

        private void OnValidate()
        {
            foreach (KeyValuePair<string, SpriteAnimationClip> kvp in animationClips)
            {
                kvp.Value.OnValidate(this, kvp.Key);
            }
        }

        public SpriteAnimationClip GetClip(string clipName)
        {
            // A missing name leaves result at null, which is returned.
            animationClips.TryGetValue(clipName, out SpriteAnimationClip result);
            return result;
        }

        private void SetupBasicAnimationFrames()
        {
            foreach (KeyValuePair<string, SpriteAnimationClip> kvp in animationClips)
            {
                // Gives each frame the sprite index matching its position, so frame 3 shows sprite
                // 3.
                for (var i = 0; i < kvp.Value.TotalFrames; i++)
                {
                    kvp.Value.GetFrame(i).SetSpriteIndex(i);
                }
            }
        }
    }
}
