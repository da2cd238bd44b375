/*
 * Maps each animation name to a SpriteClipLayout holding that clip's sprites, and turns a clip
 * name plus a sprite index into a Sprite.
 */
using UnityEngine;

namespace BelowTheStone.Animation
{
    public class SpriteAnimationLayout : ScriptableObject
    {
        [SerializeField]
        private SpriteAnimationSheet associatedAnimationSheet;

        [SerializeField]
        private UDictionary<string, SpriteClipLayout> spriteClips;

        public UDictionary<string, SpriteClipLayout> SpriteClips { get => spriteClips; }


        private void OnValidate()
        {
            // Adds an empty layout for each clip in the associated sheet that has no entry yet.
            // Existing entries are kept, and names no longer in the sheet are never removed.
            // spriteClips is used here without a null check.
            if (associatedAnimationSheet != null)
            {
                foreach (var animationClip in associatedAnimationSheet.AnimationClips)
                {
                    if (!spriteClips.ContainsKey(animationClip.Key))
                    {
                        spriteClips.Add(animationClip.Key, new SpriteClipLayout());
                    }
                }
            }
        }

        /// <summary>
        /// Adds SpriteClipLayout to the <see cref="spriteClips"/>.
        /// </summary>
        public void AddSpriteClipLayout(string key, SpriteClipLayout clipLayout)
        {
            if (spriteClips == null)
            {
                spriteClips = new UDictionary<string, SpriteClipLayout>();
            }
            spriteClips.Add(key, clipLayout);
        }


        /// <summary>
        /// Returns a <see cref="Sprite"/> from the provided animation <see cref="string"/>,
        /// and the spriteIndex.
        /// </summary>
        public Sprite GetSprite(string animName, int spriteIndex)
        {
            // An index of -1 means no sprite and returns null, as does an unknown clip name; any
            // other index goes through GetSprite_WrapValue.
            if (spriteIndex == -1)
            {
                return null;
            }
            if (spriteClips.TryGetValue(animName, out SpriteClipLayout specificClip))
            {
                return specificClip.GetSprite_WrapValue(spriteIndex);
            }
            return null;
        }

        public Sprite GetDefaultBaseSprite()
        {
            // Requires an "idle" entry and returns the sprite at index 0 of its layout.
            return spriteClips["idle"].GetSprite_WrapValue(0);
        }
    }
}
