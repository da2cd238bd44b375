/*
 * Plays frame-by-frame sprite animations on a SpriteRenderer, picked by name from a list of
 * SpriteAnimationData. Play finds an animation, resets the frame and timer and shows its first or
 * a random frame. Update then adds speed-scaled time and steps one frame each time the total
 * passes 1, firing frame events, a last-frame callback and end handling. At the end, a non-looping
 * animation may disable or destroy the object, chain to another animation or stop. Both
 * Game.Paused (unless skipPause is set) and the local Pause/Resume can halt it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SpriteAnimation : MonoBehaviour
{
    /// <summary>
    /// If this is non-empty, Start plays it and ignores startSprite.
    /// </summary>
    [Header("Properties (deprecated)")]
    public string startAnimation = "";

    public Sprite startSprite;

    public bool skipPause;

    public bool unpauseWhenVisible;

    [Header("Animations")]
    public List<SpriteAnimationData> animations = new List<SpriteAnimationData>();

    /// <summary>
    /// If left unassigned, Start looks it up in the object's children.
    /// </summary>
    public SpriteRenderer spriteRenderer;

    private SpriteAnimationData activeAnimation;

    /// <summary>
    /// Fraction of the current frame that has passed; a frame advances once it exceeds 1.
    /// </summary>
    private float animationTime = 0;

    private int currentFrame = 0;

    private float speedFactor = 1;

    private bool paused = false;

    public SpriteAnimationData ActiveAnimation { get { return activeAnimation; } }

    void Start()
    {
        if(spriteRenderer == null)
        {
            spriteRenderer = gameObject.GetComponentInChildren <SpriteRenderer>();
        }

        // DEPRECATED
        if(startAnimation != "")
        {
            Play(startAnimation);
            return;
        }

        if(startSprite)
        {
            spriteRenderer.sprite = startSprite;
        }
    }

    void Update()
    {
        if (!skipPause && Game.Paused)
        {
            return;
        }

        if(activeAnimation == null)
        {
            return;
        }

        if (paused)
        {
            return;
        }

        // Speed is in frames per second: at speed 12 and deltaTime 0.1 this adds 1.2, so one frame
        // advances and 0.2 carries over.
        animationTime += activeAnimation.speed * Time.deltaTime;
        if(animationTime > 1)
        {
            // Events fire for the frame being left, before the index moves on.
            foreach(var animEvent in activeAnimation.events)
            {
                if (animEvent.onFrameEnd != null)
                {
                    if (animEvent.frameIdx == currentFrame)
                    {
                        animEvent.onFrameEnd.Invoke();
                    }
                }
            }            

            animationTime--;
            // After a long frame, leftover time is dropped rather than caught up, so at most one
            // frame advances per Update: at speed 30 and deltaTime 0.1 the total is 3, then 2,
            // then it is reset to 0.
            if(animationTime > 1)
            {
                animationTime = 0;
            }

            currentFrame++;
            if(currentFrame == activeAnimation.frames.Count - 1)
            {
                if(activeAnimation.onLastFrame != null)
                {
                    activeAnimation.onLastFrame.Invoke();
                }
            }

            if (currentFrame >= activeAnimation.frames.Count)
            {
                if(!activeAnimation.loop)
                {
                    // Kept because onAnimationEnd may call Play; if the active animation has
                    // changed, the sorting-layer change and Stop below are skipped so the new
                    // animation keeps running.
                    var lastAnim = activeAnimation;

                    if(activeAnimation.onAnimationEnd != null)
                    {
                        activeAnimation.onAnimationEnd.Invoke();
                    }

                    if(activeAnimation.disableObjectOnEnd)
                    {
                        // Passing true keeps the last shown sprite instead of going back to frame
                        // 0.
                        Stop(true);
                        gameObject.SetActive(false);
                        return;
                    }
                    
                    if(activeAnimation.destroyObjectOnAnimationEnd)
                    {
                        Destroy(gameObject);
                        return;
                    }

                    if(activeAnimation.nextAnimation != "")
                    {
                        Play(activeAnimation.nextAnimation);
                        return;
                    }
                    
                    if(activeAnimation == lastAnim)
                    {
                        if(!string.IsNullOrEmpty(activeAnimation.sortingLayerOnEnd))
                        {
                            spriteRenderer.sortingLayerName = activeAnimation.sortingLayerOnEnd;
                        }

                        Stop(true);
                    }
                    return;
                }

                // Looping animations wrap to the first frame here.
                currentFrame = 0;
            }

            spriteRenderer.sprite = activeAnimation.frames[currentFrame];
        }
    }

    public void SetCurrentFrame(int newFrame)
    {
        if(activeAnimation == null)
        {
            return;
        }

        currentFrame = Mathf.Clamp(newFrame, 0, activeAnimation.frames.Count - 1);
        spriteRenderer.sprite = activeAnimation.frames[currentFrame];
    }

    public void SetAnimationSpeed_BasedOnFullAnimationTime(float timeForFullAnimation)
    {
        if(activeAnimation == null)
        {
            return;
        }

        // With 10 frames over 2 seconds the speed becomes 5 frames per second.
        SetAnimationSpeed(CalculateSingleFrameDelay(activeAnimation, timeForFullAnimation));
    }

    public void SetAnimationSpeed(float startAnimationSpeed)
    {
        if (activeAnimation == null)
        {
            return;
        }

        // This writes to the stored animation data, so the new speed also applies whenever this
        // animation is played again.
        activeAnimation.speed = startAnimationSpeed;
    }

    public void Play(string animationName)
    {
        // Asking for the animation that is already playing does nothing: it does not restart or
        // clear a pause.
        if(activeAnimation != null && activeAnimation.name == animationName)
        {
            return;
        }
        paused = false;
        // Resets the renderer to the old animation's first frame. If the name is not found,
        // nothing plays afterwards.
        Stop(false);
        
        activeAnimation = FindAnimation(animationName);
        animationTime = 0;

        if (activeAnimation != null)
        {
            currentFrame = 0;

            if (activeAnimation.startWithRandomFrame)
            {
                // The upper bound is exclusive, so any frame index is possible.
                currentFrame = Random.Range(0, activeAnimation.frames.Count);
            }

            if(spriteRenderer == null)
            {
                Debug.Log("Missing sprite renderer - " + name);
            }

            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = activeAnimation.frames[currentFrame];
            }
        }
    }

    public void Stop(bool animationEnded)
    {
        if(activeAnimation == null || !activeAnimation.IsValid)
        {
            return;
        }

        // A stop that is not caused by the animation ending shows the first frame again.
        if(!animationEnded)
        {
            spriteRenderer.sprite = activeAnimation.frames[0];
        }

        activeAnimation = null;
    }

    public bool IsPlaying()
    {
        return activeAnimation != null;
    }

    // Normalized (0-1) value indicating how far the current animation has reached.
    public float GetAnimationPercent()
    {
        if(!IsPlaying())
        {
            return 0;
        }

        // With 10 frames at frame 9 this gives 0.9. A non-looping animation is stopped when it
        // finishes, so the value then returns to 0.
        return currentFrame / (float)activeAnimation.frames.Count;
    }

    private SpriteAnimationData FindAnimation(string animationName)
    {
        foreach(var animation in animations)
        {
            if(animation.name == animationName)
            {
                return animation;
            }
        }

        return null;
    }

    /// <summary>
    /// This only stops Update from advancing frames; Play also clears it.
    /// </summary>
    internal void Pause()
    {
        paused = true;
    }

    internal void Resume()
    {
        paused = false;
    }

    public void SetSprite(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }

    // Gives the animation speed (frames per second) that makes the animation run for the designated time.
    public static float CalculateSingleFrameDelay(SpriteAnimationData animation, float fullAnimationTime)
    {
        return (animation.frames.Count / fullAnimationTime);
    }
}
