/*
 * Makes an entity hop on a fixed interval. It drives a TopDownConstraint's height along jumpCurve
 * while a jump animation plays once. Activate starts a jump at once and re-enables the loop; Stop
 * disables Update and puts the entity back on the ground.
 */
using BelowTheStone;
using UnityEngine;

public class IntervalJumper : MonoBehaviour
{
    [SerializeField] private float interval;
    [SerializeField] private string jumpAnimationClip;
    [SerializeField] private BelowTheStone.Animation.CharacterSpriteAnimator spriteAnimator;
    [SerializeField] private AnimationCurve jumpCurve;
    [SerializeField] private float jumpHeight = 1f;
    [SerializeField] private float jumpSpeed = 2f;
    private TopDownConstraint topDownContraint;
    [SerializeField] private SoundEffectGroup jumpSound;
    [SerializeField] private AudioSource audioSource;
    
    private float timer;
    private float waitTimer;
    private bool jumping;

    void Start()
    {
        topDownContraint = GetComponent<TopDownConstraint>();
        
        spriteAnimator.SetLooping(false);
    }

    void Jump()
    {
        spriteAnimator.SetAnimation(jumpAnimationClip, false);
        spriteAnimator.ResetFrame();
        spriteAnimator.SetRunning(true);

        waitTimer = 0;
        timer = 0;
        jumping = true;

        SoundPlayer.PlaySound(jumpSound, audioSource);
    }

    void Update()
    {
        if (jumping)
        {
            // timer is normalised progress from 0 to 1, so with jumpSpeed 2 each jump lasts half a
            // second.
            timer += Time.deltaTime * jumpSpeed;
            if (timer >= 1f)
            {
                // Clamping to 1 makes the last sample land exactly on the curve's end, which is
                // normally its landing height.
                timer = 1f;
                jumping = false;
            }

            float curvedHeight = jumpCurve.Evaluate(timer) * jumpHeight;
            topDownContraint.topDownHeight = curvedHeight;
        }

        // This is a separate check rather than an else, so the wait starts counting on the same
        // frame the jump ends.
        if (!jumping)
        {
            waitTimer += Time.deltaTime;
            if (waitTimer >= interval)
            {
                Jump();
                waitTimer = 0;
            }
        }
    }

    public void Activate()
    {
        // Re-enables Update and jumps immediately unless a jump is already in progress.
        enabled = true;
        if (!jumping)
        {
            Jump();
        }
    }

    public void Stop()
    {
        enabled = false;
        // Height and timers are reset, so the entity lands at once and the next Activate starts a
        // fresh cycle.
        topDownContraint.topDownHeight = 0;
        timer = 0;
        waitTimer = 0;
    }
}
