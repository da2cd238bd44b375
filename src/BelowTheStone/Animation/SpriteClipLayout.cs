/*
 * Serializable list of the sprites used by one clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace BelowTheStone.Animation
{
    [System.Serializable]
    public class SpriteClipLayout
    {
        [SerializeField] private List<Sprite> sprites = new List<Sprite>();

        public List<Sprite> Sprites
        {
            get { return sprites; }
        }
        public Sprite GetSprite_WrapValue(int spriteIndex)
        {
            if(sprites.Count == 0) return null;
            // Wraps the index, so with three sprites index 7 gives sprite 1; an empty list returns
            // null.
            return sprites[spriteIndex % sprites.Count];
        }

        public void AddSprite(Sprite sprite)
        {
            sprites.Add(sprite);
        }
    }
}
