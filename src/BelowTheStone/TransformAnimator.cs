/*
 * Plays short scale and z-rotation animations on any Transform from a pool of reusable animation
 * records owned by one scene instance. The static Play methods restart an existing record for the
 * same target and type, or claim a free one. Update advances every playing record, writes the
 * curve value to the target, and frees the record when it finishes or its target is destroyed.
 * Calls made while no instance exists are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// Gives easy methods for animation of objects' transform (e.g. scale 
    /// or rotation).
    /// </summary>
    public class TransformAnimator : MonoBehaviour
    {
        #region types
        
        public enum AnimationType
        {
            blink,
            negativeBlink,
            shake,
            scale,
            rotate,
        }

        /// <summary>
        /// Pooled animation record; a null target marks it free for reuse, and time runs from 0 to
        /// 1 over the animation.
        /// </summary>
        class TransformAnimation
        {
            public Transform target;
            public float time;
            public AnimationType type;
            public bool playing;

            public float speed = 1f;
            public float targetValue = 1.5f;
            public float startValue = 1f;
        }

        #endregion

        [Header("Settings")]
        public int bufferSize = 10;

        [Header("Curves")]

        public AnimationCurve curveBlink;
        public AnimationCurve curveNegativeBlink;
        public AnimationCurve curveShake;
        public AnimationCurve curveScale;
        public AnimationCurve curveRotate;
        
        [Header("Other")]

        public AnimationCurve curvePingPong;
        /// <summary>
        /// Count of records currently playing, raised when a Play call claims a new record and
        /// lowered when one ends.
        /// </summary>
        public int activeAnimations = 0;

        private List<TransformAnimation> animations = new List<TransformAnimation>();

        private static TransformAnimator instance;
    
        void Awake()
        {
            instance = this;
        }
    
        void Start()
        {
            // Play calls made before Start still work, because GetFreeAnimation appends records
            // when none is free.
            for (int i = 0; i < bufferSize; ++i)
                animations.Add(new TransformAnimation());
        }
    
        void Update()
        {
            for (int i = 0; i < animations.Count; ++i)
            {
                TransformAnimation a = animations[i];

                if (a.playing)
                {
                    // remove destroyed objects

					if (a.target == null || a.target.gameObject == null) 
					{
						// A destroyed Transform compares equal to null in Unity, so its record is
						// released here instead of being written to.
						OnAnimationEnd(a);
						continue;
					}

                    // Unscaled time keeps these animations running while the game is paused
                    // through timeScale; a speed of 2 finishes in 0.5 s, and a speed of 0 never
                    // finishes.
                    a.time += Time.unscaledDeltaTime * a.speed;
                    // Time can overshoot 1 in the last frame, so the curves are sampled at most at
                    // 1.
                    float unitTime = a.time > 1f ? 1f : a.time;

                    if (a.type == AnimationType.blink)
                    {
                        // Blink adds to a base scale of 1: an extraScale of 0.5 at a curve value
                        // of 1 gives scale 1.5.
                        a.target.localScale = Vector3.one + Vector3.one * (a.targetValue * curveBlink.Evaluate(unitTime));
                    }
                    else if (a.type == AnimationType.negativeBlink)
                    {
                        a.target.localScale = Vector3.one + Vector3.one * (a.targetValue * curveNegativeBlink.Evaluate(unitTime));
                    }
                    else if (a.type == AnimationType.shake)
                    {
                        // Shake writes an absolute z angle in degrees, replacing any current
                        // rotation rather than adding to it.
                        a.target.localRotation = Quaternion.Euler(Vector3.forward * (a.targetValue * curveShake.Evaluate(unitTime)));
                    }
                    else if (a.type == AnimationType.scale)
                    {
                        // Scale interpolates by the curve: start 1, target 2 and a curve value of
                        // 0.5 give scale 1.5.
                        a.target.localScale = Vector3.one * (a.startValue + (a.targetValue - a.startValue) * curveScale.Evaluate(unitTime));
                    }
                    else if (a.type == AnimationType.rotate)
                    {
                        a.target.localRotation = Quaternion.Euler(Vector3.forward * (a.startValue + (a.targetValue - a.startValue) * curveRotate.Evaluate(unitTime)));
                    }

                    // The final frame has already applied the clamped end value before the record
                    // is released.
                    if (a.time >= 1)
                        OnAnimationEnd(a);
                }
            }
        }

        private void OnAnimationEnd(TransformAnimation animation)
        {
            // Clearing the target is what marks the record free for GetFreeAnimation.
            animation.target = null;
            animation.playing = false;
            animation.time = 0f;
            activeAnimations -= 1;
        }
        
        /// <summary>
        /// Returns the first record with no target, appending a new one when all are in use and
        /// creation is allowed.
        /// </summary>
        private TransformAnimation GetFreeAnimation(bool createIfDoesntExist = true)
        { 
            for (int i = 0; i < animations.Count; ++i)
            {
                if (animations[i].target == null)
                    return animations[i];
            }

            if (createIfDoesntExist)
            {
                animations.Add(new TransformAnimation());
                return animations[animations.Count - 1];
            }
            
            return null;
        }
        
        private TransformAnimation FindAnimation(Transform target, AnimationType type)
        {
            for (int i = 0; i < animations.Count; ++i)
            {
                // Matching both target and type lets one Transform run, say, a blink and a shake
                // at once; freed records have a null target and so never match a real one.
                if (animations[i].target == target && animations[i].type == type)
                    return animations[i];
            }

            return null;
        }

        public static void PlayBlinkAnimation(Transform target, float speed, float extraScale)
        {
            if (instance == null)
                return;
            
            // Restarting the record already animating this target avoids two records writing to it
            // and keeps activeAnimations from counting it twice.
            TransformAnimation animation = instance.FindAnimation(target, AnimationType.blink);
            
            if (animation == null)
            {
                animation = instance.GetFreeAnimation(true);
                instance.activeAnimations += 1;
            }
            
            animation.type = AnimationType.blink;
            animation.target = target;
            animation.targetValue = extraScale;
            animation.speed = speed;
            animation.time = 0;
            animation.playing = true;
        }

        public static void PlayNegativeBlinkAnimation(Transform target, float speed, float extraScale)
        {
            if (instance == null)
                return;
            
            TransformAnimation animation = instance.FindAnimation(target, AnimationType.negativeBlink);
            
            if (animation == null)
            {
                animation = instance.GetFreeAnimation(true);
                instance.activeAnimations += 1;
            }
            
            animation.type = AnimationType.negativeBlink;
            animation.target = target;
            animation.targetValue = extraScale;
            animation.speed = speed;
            animation.time = 0;
            animation.playing = true;
        }
        
        public static void PlayShakeAnimation(Transform target, float speed, float maxAngleOffset)
        {
            if (instance == null)
                return;
            
            TransformAnimation animation = instance.FindAnimation(target, AnimationType.shake);
            
            if (animation == null)
            {
                animation = instance.GetFreeAnimation(true);
                instance.activeAnimations += 1;
            }
            
            animation.type = AnimationType.shake;
            animation.target = target;
            animation.targetValue = maxAngleOffset;
            animation.speed = speed;
            animation.time = 0;
            animation.playing = true;
        }
		
		public static void PlayScaleAnimation(Transform target, float speed, float startScale, float targetScale) 
		{
			if (instance == null)
				return;
			
			TransformAnimation animation = instance.FindAnimation(target, AnimationType.scale);
			
			if (animation == null)
			{
				animation = instance.GetFreeAnimation(true);
				instance.activeAnimations += 1;
			}
			
			animation.type = AnimationType.scale;
			animation.target = target;
			animation.startValue = startScale;
			animation.targetValue = targetScale;
			animation.speed = speed;
			animation.time = 0;
			animation.playing = true;
		}
		
		public static void PlayRotateAnimation(Transform target, float speed, float startRotation, float targetRotation) 
		{
			if (instance == null)
				return;
			
			TransformAnimation animation = instance.FindAnimation(target, AnimationType.rotate);
			
			if (animation == null)
			{
				animation = instance.GetFreeAnimation(true);
				instance.activeAnimations += 1;
			}
			
			animation.type = AnimationType.rotate;
			animation.target = target;
			animation.startValue = startRotation;
			animation.targetValue = targetRotation;
			animation.speed = speed;
			animation.time = 0;
			animation.playing = true;
		}

        /// <summary>
        /// Samples the ping-pong curve; it reads the instance directly, so one must exist.
        /// </summary>
        public static float PingPongValue(float time)
        {
            return instance.curvePingPong.Evaluate(time);
        }
    }
}
