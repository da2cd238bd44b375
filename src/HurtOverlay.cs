/*
 * Flashes the hurt images. Show enables them, and Update fades the canvas group along the curve as
 * timer runs from 0 to 1, which takes 1 / fxSpeed seconds (0.2 s at 5), then hides them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HurtOverlay : MonoBehaviour
{
    [SerializeField] private float fxSpeed = 5;
    [SerializeField] private Image[] parts;
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private CanvasGroup canvasGroup;

    private bool shown;
    private float timer;

    private void Start()
    {
        ShowParts(false);
    }

    private void Update()
    {
        if (!shown) return;

        timer += Time.deltaTime * fxSpeed;

        if (timer >= 1)
        {
            ShowParts(false);
            shown = false;
        }
        else
        {
            canvasGroup.alpha = curve.Evaluate(timer);
        }
    }

    public void Show()
    {
        // A hit late in the flash rewinds the timer to 0.4 instead of 0, so repeated hits keep the
        // overlay up without restarting the curve from its start.
        if (shown && timer > 0.6f)
        {
            timer = 0.4f;
        }
        else
        {
            timer = 0f;
        }

        ShowParts(true);
    }

    private void ShowParts(bool show)
    {
        foreach (Image part in parts)
        {
            part.enabled = show;
        }
        if (!show) canvasGroup.alpha = 0;
        shown = show;
    }
}
