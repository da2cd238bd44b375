/*
 * Picks the sprite animation to play each frame from an ordered list of logic objects plus an
 * orientation logic, then passes the clip name to CharacterSpriteAnimator. Awake gives each logic
 * a reference back to the controller and supplies a four-way orientation logic when none is set.
 * Update asks every logic in order and the first one returning true wins. The orientation index
 * then selects which of the winning logic's animations to use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Animation
{
    public class SpriteAnimationController : MonoBehaviour
    {
        [SerializeField] [SerializeReference]
        public List<SpriteAnimationLogicBase> spriteLogic;

        [SerializeField] [SerializeReference]
        public SpriteOrientationLogicBase orientationLogic;

        [SerializeField] [SerializeReference]
        public SpriteAnimationLogicBase chosenLogic;

        public int orientationIndex;
        public string chosenAnimation;

        private CharacterSpriteAnimator spriteAnimator;
        
        public CharacterSpriteAnimator SpriteAnimator
        {
            get { return spriteAnimator; }
        }
        private void Awake()
        {
            spriteAnimator = GetComponent<CharacterSpriteAnimator>();
            
            for (var i = 0; i < spriteLogic.Count; i++)
            {
                spriteLogic[i].Init(this);
            }

            if (orientationLogic == null)
            {
                orientationLogic = new FourWayOrientationLogic();
            }

            orientationLogic.Init(this);
        }

        private void Update()
        {
            if (spriteAnimator.CustomAnimationPlaying) return;

            var found = false;
            var differentLogic = false;
            for (var i = 0; i < spriteLogic.Count; i++)
            {
                var logic = spriteLogic[i];
                // Every logic is updated even after a match, so their side effects still run;
                // found tells later logics that an earlier one has already won.
                bool result = logic.UpdateLogic(found);
                if (!found & result)
                {
                    found = true;
                    if (chosenLogic != logic)
                    {
                        differentLogic = true;
                    }
                    chosenLogic = logic;
                }
            }
            
            orientationIndex = orientationLogic.DetermineDirection();
            // Clamped to the last entry, so a logic with two animations gets index 1 for
            // orientation 5. RelevantAnimations must not be empty, and chosenLogic must already be
            // set for frames where no logic matches.
            int index = Mathf.Min(orientationIndex, chosenLogic.RelevantAnimations.Count-1);
            var animationName = chosenLogic.RelevantAnimations[index];
            chosenAnimation = animationName;
            
           // The frame position is kept only when the same logic stayed chosen and that logic asks
           // for it to be preserved.
           spriteAnimator.SetAnimation(chosenAnimation, !differentLogic && chosenLogic.preserveFrameIndex);
        }

        public T GetLogic<T>() where T : SpriteAnimationLogicBase
        {
            for (var i = 0; i < spriteLogic.Count; i++)
            {
                var logic = spriteLogic[i];
                if (logic is T logicT) return logicT;
            }

            return null;
        }

    }
}
