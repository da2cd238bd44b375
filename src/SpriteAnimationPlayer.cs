/*
 * Plays a randomly chosen name from animations on the referenced SpriteAnimation after it has been
 * idle for pauseDuration seconds. Start moves the timer back by up to 1.5 s, so several copies
 * fall out of step. The timer only counts while nothing is playing and resets after each pick.
 */
using UnityEngine;

public class SpriteAnimationPlayer : MonoBehaviour
{
    public SpriteAnimation spriteAnimation;
    public string[] animations;

    public float pauseDuration;
    float pauseTimer;

    void Start()
    {
        pauseTimer -= Random.Range(0f, 1.5f);
    }


    void Update()
    {
        if (!spriteAnimation.IsPlaying())
        {
            if (pauseTimer < pauseDuration)
            {
                pauseTimer += Time.deltaTime;
            }

            if (pauseTimer >= pauseDuration)
            {
                PlayRandomAnimation();
                pauseTimer = 0;
            }
        }
    }

    void PlayRandomAnimation()
    {
        spriteAnimation.Play(animations[Random.Range(0, animations.Length)]);
    }
}
