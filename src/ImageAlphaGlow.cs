/*
 * Pulses an Image's alpha with a sine wave at a set speed, in scaled or unscaled time. The timer
 * wraps after 2π. Alpha is min plus sin times the range width, so it dips below min during the
 * negative half; a 0–1 range spans −1 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAlphaGlow : MonoBehaviour
{
    [SerializeField]
    private float speed = 5f;
    [SerializeField]
    private RangeFloat range = new RangeFloat(0f, 1f);
    [SerializeField]
    private Image target = null;
    [SerializeField]
    private bool useUnscaledTime = true;

    float timer;

    void Update()
    {
        if (useUnscaledTime)
            timer += Time.unscaledDeltaTime * speed;
        else
            timer += Time.deltaTime * speed;

        if (timer >= Mathf.PI * 2f)
            timer = 0f;

        float calculatedAlpha = range.min + Mathf.Sin(timer) * (range.max - range.min);

        Color newColor = target.color;

        newColor.a = calculatedAlpha;

        target.color = newColor;
    }
}
