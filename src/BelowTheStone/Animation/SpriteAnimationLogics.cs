/*
 * Defines the logic objects that SpriteAnimationController polls each frame. Each one reports
 * whether it wants to drive the animation and lists its animations by orientation index. The
 * flag-based subclasses return a field that other code sets. Default always matches, so it suits
 * the end of the list as a fallback. The walking logic also decides whether playback runs in
 * reverse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Animation
{
    [Serializable]
    public class SpriteAnimationLogicBase
    {
        public List<string> RelevantAnimations;
        public bool preserveFrameIndex;

        protected SpriteAnimationController anim;
        public void Init(SpriteAnimationController anim)
        {
            this.anim = anim;
        }

        public virtual void Awake() { }

        public virtual bool UpdateLogic(bool foundAnimation) 
        {
            return false;
        }

        public SpriteAnimationLogicBase Clone()
        {
            // MemberwiseClone is shallow, so the clone shares the same RelevantAnimations list.
            return (SpriteAnimationLogicBase)MemberwiseClone();
        }

    }

    public class DefaultAnimationLogic : SpriteAnimationLogicBase
    {
        public override bool UpdateLogic(bool foundAnimation)
        {
            return true;
        }
    }
    
    public class WalkingAnimationLogic : SpriteAnimationLogicBase
    {
        public Vector2 movementDirection;
        
        public bool walking;
        public bool walkingBackwards;
        
        public override bool UpdateLogic(bool foundAnimation)
        {
            walking = !movementDirection.IsVectorZero();
            Vector2 facing = anim.orientationLogic.facingDirection;
            // Mathf.Sign returns 1 for zero. Facing (1,0) while moving (-1,0) differs in x and
            // counts as backwards, and moving (1,-1) also counts because the y signs differ.
            walkingBackwards = walking && ( Mathf.Sign(facing.x) != Mathf.Sign(movementDirection.x) 
                                            || !(Mathf.Sign(facing.y) == Mathf.Sign(movementDirection.y)));
            
            // Reversal is set only when no earlier logic has already matched this frame.
            if(!foundAnimation) anim.SpriteAnimator.ReverseAnimation(walkingBackwards);
            return walking;
        }
    }

    public class AttackAnimationLogic : SpriteAnimationLogicBase
    {
        public bool attack;
        
        public override bool UpdateLogic(bool foundAnimation)
        {
            return attack;
        }
    }

    public class StunAnimationLogic : SpriteAnimationLogicBase
    {
        public bool stun;
        
        public override bool UpdateLogic(bool foundAnimation)
        {
            return stun;
        }
    }
    public class DeathAnimationLogic : SpriteAnimationLogicBase
    {
        public bool death;
        
        public override bool UpdateLogic(bool foundAnimation)
        {
            if (death)
            {
                // Death always plays forward, overriding any reversal left by walking.
                anim.SpriteAnimator.ReverseAnimation(false);
            }

            return death;
        }
    }
}
