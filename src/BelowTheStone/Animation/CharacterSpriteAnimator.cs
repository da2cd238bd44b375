/*
 * Steps a character through the frames of a named clip from animationSheet and passes each frame's
 * sprite index and clip name to the SpriteAnimationVisualReciever on the same object. Update
 * counts a timer down at the frame rate and moves the frame forward or backward. It wraps around
 * when looping and stops at either end when not. SetAnimation switches clips only when the name
 * changes and takes speed and looping from the clip's name. PlayCustomAnimation restarts a clip
 * and marks it as custom until another clip is set or playback stops.
 */
using UnityEngine;

namespace BelowTheStone.Animation
{
    public class CharacterSpriteAnimator : MonoBehaviour
    {
        [SerializeField]
        private SpriteAnimationSheet animationSheet = null;
        /// <summary>
        /// Clip named by currentAnimationName; Update does nothing while it is null.
        /// </summary>
        private SpriteAnimationClip currentAnimationClip;


        [SerializeField]
        string currentAnimationName = null;

        /// <summary>
        /// Attach our script to the SpriteRenderer for which you want this script to act on
        /// </summary>
        [SerializeField]
        SpriteAnimationVisualReciever characterVisuals = null;

        /// <summary>
        /// Replaced by the clip's own frame rate on every clip change, so the inspector value only
        /// applies until the first SetAnimation call.
        /// </summary>
        [SerializeField]
        private float frameRate = 7.0f; // Change this value to control the animation speed

        private bool looping = true; //Change this bool if you want the animation to be looped 
        private bool running = true; //Change this bool if you want the animation to play 

        /// <summary>
        /// Cleared by SetAnimation when the clip changes and by SetRunning(false), so it reads true
        /// only while a custom clip is still playing.
        /// </summary>
        private bool customAnimationPlaying;

        public bool CustomAnimationPlaying { get => customAnimationPlaying; }

        public void PlayCustomAnimation(string animationName)
        {
            PlayCustomAnimation(animationName, true);
        }

        /// <summary>
        /// The order matters. SetAnimation clears customAnimationPlaying and picks looping from the
        /// name, so looping is set afterwards to override that choice and the flag is raised last.
        /// If the clip is already current, SetAnimation does nothing and ResetFrame alone restarts
        /// it.
        /// </summary>
        internal void PlayCustomAnimation(string animationName, bool loopAnimation)
        {
            SetAnimation(animationName);
            ResetFrame();
            SetRunning(true);
            SetLooping(loopAnimation);

            customAnimationPlaying = true;
        }

        internal void SetCurrentFrame(int frameIndex)
        {
            // Shows the given index and stops playback so the frame stays on screen; the index is
            // passed to the visuals as given rather than through the clip's frame table.
            this.frameIndex = frameIndex;
            characterVisuals.SetSpriteIndex(frameIndex);
            SetRunning(false);
        }

        private bool reverse;
        private float timer;
        private int frameIndex;


        private void Awake()
        {
            // Also runs from OnValidate, and replaces any reference set in the inspector with the
            // component on this object.
            characterVisuals = GetComponent<SpriteAnimationVisualReciever>();
        }

        void OnValidate()
        {
            Awake();


            if (animationSheet)
            {
                // Editor preview: picks the clip named in the inspector so the visuals show it
                // while editing.
                var newAnimation = animationSheet.GetClip(currentAnimationName);
                currentAnimationClip = newAnimation;
                characterVisuals.SetClip(currentAnimationName);
            }
        }

        void Update()
        {
            if (currentAnimationClip != null && running)
            {
                timer -= Time.deltaTime;
                if (timer <= 0.0f)
                {
                    // The frame period is added back instead of resetting the timer, so leftover
                    // time carries over and the average rate stays at frameRate; at 7 frames per
                    // second each frame lasts about 0.143 seconds.
                    timer += 1.0f / frameRate;

                    int sign = reverse ? -1 : 1;
                    int nextIndex = frameIndex + sign;

                    // Without looping, the frame stops at the first or last index, depending on
                    // direction, and playback stops there; the sprite for the unchanged frame is
                    // still sent below.
                    if (!looping)
                    {
                        if (nextIndex >= currentAnimationClip.TotalFrames || nextIndex < 0)
                        {
                            SetRunning(false);
                        }
                        else
                        {

                            frameIndex = MathUtil.mod(nextIndex, currentAnimationClip.TotalFrames);
                        }
                    }
                    else
                    {
                        // MathUtil.mod wraps the next index into the clip's frame count.
                        frameIndex = MathUtil.mod(nextIndex, currentAnimationClip.TotalFrames);

                    }


                    // The frame's SpriteIndex is sent, not frameIndex itself, so frames can reuse
                    // or reorder sprites.
                    characterVisuals.SetSpriteIndex(currentAnimationClip.GetFrame(frameIndex).SpriteIndex);
                }
            }
        }

        /// <summary>
        /// Method used for just setting the animation clip of the Clips array
        /// </summary>
        /// <param name="animationName">Name of the clip to be set</param>
        public void SetAnimation(string animationName, bool preserveFrame = false)
        {
            // Calling again with the current name changes nothing, so this can be called every
            // frame without restarting the clip.
            if (currentAnimationName != animationName)
            {
                customAnimationPlaying = false;
                currentAnimationName = animationName;
                // The name must exist in the sheet, because the FrameRate read just below uses the
                // clip without a null check; AnimationClipExists can check the name first.
                currentAnimationClip = animationSheet.GetClip(currentAnimationName);

                SetAnimationSpeed(currentAnimationClip.FrameRate);

                // preserveFrame keeps the frame index and timer, so a new clip continues from the
                // same frame number.
                if (!preserveFrame)
                {
                    timer = 0;
                    frameIndex = 0;
                }

                SetRunning(true);


                characterVisuals.SetSpriteIndex(currentAnimationClip.GetFrame(MathUtil.mod(frameIndex, currentAnimationClip.TotalFrames)).SpriteIndex);
                characterVisuals.SetClip(currentAnimationName);

                // "stun" always plays at 12 frames per second, and "death" is the only clip set to
                // stop on its last frame; every other clip loops at its own rate.
                if (animationName == "stun")
                {
                    SetAnimationSpeed(12);
                }
                else
                {
                    SetAnimationSpeed(currentAnimationClip.FrameRate);
                }

                if (animationName == "death")
                {
                    SetLooping(false);
                }
                else
                {
                    SetLooping(true);
                }
            }
        }

        /// <returns>Returns the current animation being played.</returns>
        public string GetCurrentAnimation()
        {
            return currentAnimationName;
        }

        /// <summary>
        /// Method used for just resetting the current animation clip
        /// </summary>
        public void ResetFrame()
        {
            frameIndex = 0;
            // Timer gets a full frame period, so frame 0 stays on screen for a whole frame;
            // SetAnimation sets the timer to 0 instead, so it moves on at the next Update.
            timer = 1.0f / frameRate;

            if (currentAnimationClip != null)
            {
                characterVisuals.SetSpriteIndex(currentAnimationClip.GetFrame(frameIndex).SpriteIndex);
            }
        }

        /// <summary>
        /// Method to control the animation speed
        /// </summary>
        /// <param name="speed">Value to set the speed too</param>
        public void SetAnimationSpeed(float speed)
        {
            this.frameRate = speed;
        }

        /// <summary>
        /// Method to control reverse animation or forward animation
        /// </summary>
        /// <param name="reverse">The bool value for either reverse=true and forward=false</param>
        public void ReverseAnimation(bool reverse)
        {
            this.reverse = reverse;
        }

        /// <summary>
        /// Method to control looping of the animation or not(useful for states like idle and walk) 
        /// </summary>
        /// <param name="looping">The bool value for either looping=true and no looping=false</param>
        public void SetLooping(bool looping)
        {
            this.looping = looping;
        }

        /// <summary>
        /// Method used for turning the SpriteRenderer animation ON and OFF
        /// </summary>
        /// <param name="running">The bool value (true=program plays the current animation and false=program does not play the animation)</param>
        public void SetRunning(bool running)
        {
            this.running = running;

            // Stopping for any reason ends a custom animation, including a non-looping clip
            // reaching its end in Update.
            if (!this.running)
            {
                customAnimationPlaying = false;
            }
        }

        /// <summary>
        /// Returns true if an animation clip having that name exists.
        /// </summary>
        public bool AnimationClipExists(string animationName)
        {
            // Relies on the same null result from GetClip that SetAnimation cannot handle.
            return animationSheet.GetClip(animationName) != null;
        }
    }
}
