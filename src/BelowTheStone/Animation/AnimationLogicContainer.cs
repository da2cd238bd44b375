/*
 * Stores a shared list of sprite animation logic entries in an asset and hands out copies that
 * each user can change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Animation
{
    public class AnimationLogicContainer : ScriptableObject
    {
        [SerializeField]
        private List<SpriteAnimationLogicBase> spriteLogicList = null;

        /// <summary>
        /// Returns a cloned version of <see cref="spriteLogicList"/> that can be modified.
        /// </summary>
        public List<SpriteAnimationLogicBase> GenerateInstance()
        {
            // A missing list yields null rather than an empty list, so callers must check for
            // null.
            if (spriteLogicList == null)
            {
                return null;
            }
            var clonedList = new List<SpriteAnimationLogicBase>(spriteLogicList.Count);
            foreach (var logic in spriteLogicList)
            {
                // Each entry's Clone() result goes into a new list, so adding or removing entries
                // in the returned list leaves the asset's list unchanged; a null entry would throw
                // here.
                clonedList.Add(logic.Clone());
            }
            return clonedList;
        }
    }
}
