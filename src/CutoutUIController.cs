// Dims the screen around a cut-out placed over a referenced UI object, fading the dim in, or out with StartAnimation(false).
using UnityEngine;

public class CutoutUIController : MonoBehaviour
{
    [SerializeField] private RectTransform cutout;
    [SerializeField] private CanvasGroup dimGroup;
    [SerializeField] private float animationDuration = 0.3f;

    private GameObject reference;
    private readonly InlineTimer fadeTimer = new InlineTimer();
    private float fromAlpha;
    private float toAlpha;

    public void SetGameObjectReference(GameObject obj)
    {
        reference = obj;
    }

    public void StartAnimation(bool show = true)
    {
        if (show && reference != null && reference.transform is RectTransform target)
        {
            cutout.position = target.position;
            cutout.sizeDelta = target.rect.size;
        }
        fromAlpha = dimGroup.alpha;
        toAlpha = show ? 1f : 0f;
        fadeTimer.Restart(animationDuration);
    }

    private void Update()
    {
        if (!fadeTimer.Running)
            return;
        fadeTimer.Update();
        dimGroup.alpha = Mathf.Lerp(fromAlpha, toAlpha, fadeTimer.NormalizedTime);
    }
}
