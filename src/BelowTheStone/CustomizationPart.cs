/*
 * Asset pairing a part ID with its sprite animation layout.
 */
using UnityEngine;

namespace BelowTheStone 
{
    public class CustomizationPart : ScriptableObject
    {
        public string ID = "";

        public BelowTheStone.Animation.SpriteAnimationLayout animationLayout;
    }
}
