/*
 * Orientation logics turn facingDirection, which other code sets, into an index into the chosen
 * animation logic's RelevantAnimations. The base logic returns 0. The four-way logic mirrors the
 * controller's transform when facing left and returns 1 when facing upward. The eight-way logic
 * defers to MathUtil.To8Way.
 */
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

namespace BelowTheStone.Animation
{
    public class SpriteOrientationLogicBase
    {
        public Vector2 facingDirection;
        protected SpriteAnimationController anim;

        public void Init(SpriteAnimationController anim)
        {
            this.anim = anim;
        }
        public virtual int DetermineDirection()
        {
            return 0;
        }

        public SpriteOrientationLogicBase Clone()
        {
            return (SpriteOrientationLogicBase)MemberwiseClone();
        }
    }
    
    public class FourWayOrientationLogic : SpriteOrientationLogicBase
    {
        public override int DetermineDirection()
        {
            bool flipped = facingDirection.x < 0;
            var eulerRot = anim.transform.localEulerAngles;
            eulerRot.y = flipped ? 180 : 0;
            anim.transform.localEulerAngles = eulerRot;
            
            // Facing (-1, 0.5) flips the transform and gives index 1, while facing (0.5, 0.05)
            // stays unflipped and gives index 0.
            if (facingDirection.y > 0.1f) return 1;
            return 0;
        }
    }

    public class EightWayOrientationLogic : SpriteOrientationLogicBase
    {
        public override int DetermineDirection()
        {
            return MathUtil.To8Way(facingDirection);
        }
    }
}
