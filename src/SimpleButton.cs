/*
 * A pointer-driven button with normal, hover and selected styles, a lock overlay and a click
 * event. A click selects the button and fires OnClick. While the button is selected it ignores
 * further clicks and hover changes, so only Select(false) called from elsewhere returns it to
 * normal. Enable sets the component's enabled flag, which the pointer handlers check before
 * clicking or changing the style.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using BelowTheStone;

public class SimpleButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [Header("General")]
    public Image buttonBackground;
    public Sprite lockedIcon;
    public Sprite unlockedIcon;
    public Transform lockTransform;
    
    [Header("Styles")]
    public ButtonStyle styleNormal;
    public ButtonStyle styleHover;
    public ButtonStyle styleDisabled;
    public ButtonStyle styleSelected;

    public UnityEvent OnClick;
    
    private bool over;
    private bool selected;
    private bool locked;

    private void Start()
    {
        // If Select(true) ran before Start, the normal style is skipped so the selected look is
        // kept.
        if (!selected)
            SetStyle(styleNormal);
    }

    public void Select(bool select)
    {
        SetStyle(select ? styleSelected : styleNormal);
        selected = select;
    }

    public void Lock(bool set)
    {
        // Locking changes only the visuals, the overlay and the background sprite; clicks are
        // still handled.
        locked = set;
        lockTransform.gameObject.SetActive(locked);
        buttonBackground.sprite = locked ? lockedIcon : unlockedIcon;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A disabled or already selected button does nothing, so OnClick fires once per selection.
        if (!enabled || selected) return;

        Select(true);
        OnClick.Invoke();
        SoundPlayer.PlaySound(SoundPlayer.SoundBank.buttonClick, SoundPlayer.ChannelType.ui);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        over = true;

        if (enabled && !selected)
        {
            SetStyle(styleHover);
            SoundPlayer.PlaySound(SoundPlayer.SoundBank.buttonHover, SoundPlayer.ChannelType.ui);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        over = false;

        if (enabled && !selected)
            SetStyle(styleNormal);;
        
        if (enabled && selected)
            SetStyle(styleSelected);
    }

    public void Enable(bool enable)
    {
        enabled = enable;
    }

    void SetStyle(ButtonStyle style)
    {
        // Style fields are optional: a colour with alpha at or below 0.01, or a null sprite,
        // leaves the current value, so a style can change just one of them.
        if (style.color.a > 0.01f) buttonBackground.color = style.color;
        if (style.sprite) buttonBackground.sprite = style.sprite;
    }

    [System.Serializable]
    public struct ButtonStyle
    {
        public Color color;
        public Sprite sprite;
    }
}
