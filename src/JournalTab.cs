/*
 * Animates a journal tab that slides up, brightens and swaps its sprite while the pointer hovers
 * over it or while it is selected, and runs a callback when it is clicked. Update drives all of
 * this from a progress value in the range 0 to 1. That value advances in unscaled time, so the tab
 * keeps animating while the game is paused. Hovering alone stops the slide halfway, and selection
 * lets it reach the top. Nothing in this class deselects the tab, so Deselect has to be called
 * from elsewhere.
 */
using BelowTheStone;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JournalTab : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image image;
    [SerializeField] private AnimationCurve animationCurve;
    [SerializeField] private float animationSpeed = 4F;
    [SerializeField] private float shownHeight = 16F;
    [SerializeField] private float hiddenHeight = 18F;
    [SerializeField] private Sprite hoverSprite;
    [SerializeField] private Sprite normalSprite;
    [SerializeField] private Transform categoryTransform;
    [SerializeField] private JournalCategory category;

    public bool Selected => selected;

    private bool mouseIn = false;
    private bool selected = false;
    /// <summary>
    /// Slide progress: 0 is hidden, 1 is fully shown, and 0.5 is where hover alone stops.
    /// </summary>
    private float path = 0F;

    private UnityAction OnClicked = null;

    private void Update()
    {
        if (!mouseIn && !selected) path -= Time.unscaledDeltaTime * animationSpeed;
        if (mouseIn || selected)
        {
            path += Time.unscaledDeltaTime * animationSpeed;
            if (!selected)
                if (path > 0.5f) path = 0.5f;
        }

        path = Mathf.Clamp(path, 0F, 1F);
        Vector2 vector = image.rectTransform.anchoredPosition;
        float pathEval = path;
        // When the tab is idle, the raw linear value drives the return slide, so the curve shapes
        // only the outward motion.
        if (mouseIn || selected)
            pathEval = animationCurve.Evaluate(path);
        // With the defaults, hidden 18 and shown 16, progress 0 gives y −18 and a curve value of 1
        // gives y −2.
        vector.y = -hiddenHeight + (shownHeight * pathEval);
        Color c = image.color;

        float chiaroscuro = 0f;

        // Brightness is 0.8 when idle, 0.9 when hovered and 1 when selected.
        if (!mouseIn && !selected) chiaroscuro = 0.8f;
        else if (mouseIn && !selected) chiaroscuro = 0.9f;
        else chiaroscuro = 1f;

        image.color = new Color(chiaroscuro, chiaroscuro, chiaroscuro, 1f);
        image.rectTransform.anchoredPosition = vector;

        image.sprite = (mouseIn || selected) ? hoverSprite : normalSprite;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (selected) return;
        Select();
        // Setting progress to 0.5 makes the selected slide continue from the hover stop rather
        // than start over.
        path = 0.5F;
        OnClicked?.Invoke();
    }

    public void Deselect()
    {
        selected = false;
    }

    public void Select()
    {
        selected = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The rustle plays only when an unselected tab first gains hover.
        if (!mouseIn && !selected)
            SoundPlayer.PlaySound(BelowTheStone.SoundBank.GetBank().paperRustle, SoundPlayer.ChannelType.ui);
        mouseIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseIn = false;
    }

    public void SetOnSelectAction(UnityAction onSelect)
    {
        OnClicked = onSelect;
    }
}
