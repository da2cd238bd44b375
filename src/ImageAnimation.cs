/*
 * Plays named frame lists on a UI Image. Play looks up an entry by name, and Update advances one
 * frame each time animationTime passes 1. At the end of a non-looping animation, it disables the
 * object, destroys it, chains to nextAnimation or stops, checked in that order. Per-frame events
 * fire as each frame is left. Pause, Resume, SetFrame and SetSpeedFactor act on the active entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour
{
    [Header("Properties (deprecated)")]
    public string startAnimation = "";
    public bool skipPause;

    [Header("Animations")]
    public List<SpriteAnimationData> animations = new List<SpriteAnimationData>();

    public Image spriteRenderer;

    private SpriteAnimationData activeAnimation;

    [Header("Debug")]
    public SpriteAnimationData activeAnimationInfo;

    float animationTime = 0.0f;
    int currentFrame = 0;
    bool paused = false;
    float speedFactor = 1.0f;

    private void Start()
    {

        // Overwrites any inspector value with the first Image found in this object or its
        // children.
        spriteRenderer = gameObject.GetComponentInChildren<Image>();

        if (startAnimation != "")
        {
            this.Play(startAnimation);
        }
    }

    void Update()
    {
        if (activeAnimation == null)
        {
            return;
        }

        if (paused)
        {
            return;
        }

        // Speed is effectively frames per second: at speed 10 and factor 1, a frame lasts about
        // 0.1 s. Resetting to zero below drops any overshoot.
        animationTime += activeAnimation.speed * Time.deltaTime * speedFactor;

        if (animationTime > 1.0f)
        {

            // Events fire for the frame being left, before currentFrame advances. An event with
            // frameIdx 2 runs when frame 2 ends.
            foreach (SpriteAnimationEvent animEvent in activeAnimation.events)
            {
                if (animEvent.onFrameEnd != null && animEvent.frameIdx == currentFrame)
                {
                    animEvent.onFrameEnd.Invoke();
                }
            }

            animationTime = 0.0f;
            currentFrame++;

            if (currentFrame >= activeAnimation.frames.Count)
            {
                if (activeAnimation.loop)
                {
                    currentFrame = 0;
                }
                else
                {

                    // Disabling takes priority over destroying and chaining. Stop(true) keeps the
                    // last frame on screen.
                    if (activeAnimation.disableObjectOnEnd)
                    {
                        this.Stop(true);
                        this.gameObject.SetActive(false);
                        return;
                    }

                    if (activeAnimation.destroyObjectOnAnimationEnd)
                    {
                        Destroy(this.gameObject);
                        return;
                    }

                    if (activeAnimation.nextAnimation != "")
                    {
                        this.Play(activeAnimation.nextAnimation);
                        return;
                    }

                    this.Stop(true);
                    return;
                }
            }

            spriteRenderer.sprite = activeAnimation.frames[currentFrame];
        }
    }

    public void SetAnimationSpeed(float startAnimationSpeed)
    {
        if (activeAnimation != null)
        {
            // Writes into the shared list entry, so the new speed also applies the next time this
            // animation is played.
            activeAnimation.speed = startAnimationSpeed;
        }
    }

    public void Play(string animationName)
    {
        if (activeAnimation != null)
        {
            // Replaying the active animation is a no-op, so calling Play every frame does not
            // restart it.
            if (activeAnimation.name == animationName)
            {
                return;
            }
        }

        // Resets the previous animation's image to its first frame. If the new name is not found,
        // that frame stays and nothing plays.
        this.Stop(false);

        activeAnimation = FindAnimation(animationName);
        activeAnimationInfo = activeAnimation;
        animationTime = 0.0f;

        if (activeAnimation != null)
        {
            currentFrame = 0;

            if (activeAnimation.startWithRandomFrame)
            {
                currentFrame = Random.Range(0, activeAnimation.frames.Count);
            }

            spriteRenderer.sprite = activeAnimation.frames[currentFrame];
        }
    }

    /// <summary>
    /// Only an interrupted stop resets to frame 0. An ended stop leaves the current sprite visible.
    /// </summary>
    public void Stop(bool animationEnded)
    {
        if (activeAnimation == null)
        {
            return;
        }

        if (!animationEnded)
        {
            spriteRenderer.sprite = activeAnimation.frames[0];
        }

        activeAnimation = null;
        activeAnimationInfo = activeAnimation;
    }

    public bool IsPlaying()
    {
        return activeAnimation != null;
    }

    public float GetAnimationPercent()
    {
        if (!IsPlaying())
        {
            return 0.0f;
        }

        // Frame index over frame count: frame 3 of 4 gives 0.75, so the value never reaches 1.
        return (float)currentFrame / ((float)activeAnimation.frames.Count);
    }

    public int GetCurrentFrame()
    {
        if (activeAnimation == null)
        {
            return -1;
        }

        return currentFrame;
    }

    private SpriteAnimationData FindAnimation(string animationName)
    {
        // With duplicate names the first match wins.
        foreach (SpriteAnimationData data in animations)
        {
            if (data.name == animationName)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Update skips while paused, so animationTime and currentFrame are kept for Resume.
    /// </summary>
    internal void Pause()
    {
        paused = true;
    }

    internal void Resume()
    {
        paused = false;
    }

    public void SetSpeedFactor(float value)
    {
        speedFactor = value;
    }

    /// <summary>
    /// idx must lie within the active frames; animationTime is not reset.
    /// </summary>
    internal void SetFrame(int idx)
    {
        if( activeAnimation == null)
            return;

        this.currentFrame = idx;
        spriteRenderer.sprite = activeAnimation.frames[currentFrame];
    }

}

/// <summary>
/// A callback run when the animation leaves frame frameIdx.
/// </summary>
[System.Serializable]
public class SpriteAnimationEvent
{
    public int frameIdx;
    public UnityEngine.Events.UnityEvent onFrameEnd;
    public SpriteAnimationEvent()
    {
        this.frameIdx = 0;
        this.onFrameEnd = null;
    }
}

[System.Serializable]
public class SpriteAnimationData
{
    public string name = "";
    public List<Sprite> frames = new List<Sprite>();
    public float speed = 1.0f;
    public bool loop = false;
    public bool destroyObjectOnAnimationEnd = false;
    public bool stayOnLastFrame = false;
    public bool disableObjectOnEnd = false;
    public string nextAnimation = "";
    public string sortingLayerOnEnd = "";
    public bool startWithRandomFrame = false;

    public List<SpriteAnimationEvent> events;
    public UnityEngine.Events.UnityEvent onLastFrame;
    public UnityEngine.Events.UnityEvent onAnimationEnd;

    public SpriteAnimationData()
    {
        this.name = "";
        this.speed = 1.0f;
        this.loop = false;
        this.destroyObjectOnAnimationEnd = false;
        this.stayOnLastFrame = false;
        this.disableObjectOnEnd = false;
        this.events = new List<SpriteAnimationEvent>();
    }

    public bool IsValid
    {
        get
        {
            // Valid only with at least one frame and a non-empty name.
            return ((this.frames.Count > 0) && (!string.IsNullOrEmpty(this.name)));
        }
    }
}
