/*
 * Flashes a SpriteRenderer by swapping between a default and a blink material at a fixed interval,
 * and can also play a transform blink. Blink starts the sequence on the blink material. Update
 * alternates the materials and counts each return to the default one. After blinks returns, Stop
 * ends the sequence on the default material.
 */
using BelowTheStone;
using UnityEngine;

public class SpriteBlinker : MonoBehaviour
{
    [SerializeField] private SpriteRenderer targetSpriteRenderer;
    [SerializeField] private Material materialDefault;
    [SerializeField] private Material materialBlink;
    [SerializeField] private bool playBlinkAnimation;
    
    public float interval = 0.075f;
    public int blinks = 3;
    
    private float timer;
    private bool blinking;
    private int blinksMade;
    /// <summary>
    /// Holds which material comes next. It is not reset by Blink or Stop, so a new sequence
    /// continues the alternation from its last state.
    /// </summary>
    bool value;

    void Start()
    {
    }

    void Update()
    {
        if (!blinking)
            return;

        timer += Time.deltaTime;

        if (timer > interval)
        {
            // The timer resets to zero instead of subtracting the interval, so any overshoot past
            // the interval is dropped on each swap.
            timer = 0;
            Material newMaterial = value ? materialDefault : materialBlink;
            value = !value;

            if (newMaterial == materialDefault)
                blinksMade++;

            targetSpriteRenderer.material = newMaterial;
            if (blinksMade >= blinks)
            {
                Stop();
            }
        }
    }


    public void SetBlinkMaterial(Material newBlinkMaterial)
    {
        // The new material takes effect at the next swap or the next Blink call.
        materialBlink = newBlinkMaterial;
    }
    
    public void Blink()
    {
        blinking = true;
        blinksMade = 0;
        timer = 0;
        targetSpriteRenderer.material = materialBlink;

        if (playBlinkAnimation)
        {
            TransformAnimator.PlayBlinkAnimation(transform, 6, 0.15f);
        }
    }

    public void Stop()
    {
        blinking = false;
        blinksMade = 0;
        timer = 0;
        targetSpriteRenderer.material = materialDefault;
    }
}
