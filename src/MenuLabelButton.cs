/*
 * Drives a menu entry that highlights when the pointer hovers it or when it is selected through
 * the navigable interface, and runs its OnClick event when clicked. Select and Deselect swap the
 * label color and set a flag. Update then eases a fade value toward 1 or 0, which
 * SetBackgroundAlpha turns into the background alpha. Click invokes the event first and then plays
 * the normal, next or back click sound from the sound bank.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using BelowTheStone;
using BelowTheStone.UI;

public class MenuLabelButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IUIInputNavigable, IUIInputClickable
{
    public enum ClickSoundType
    {
        normal, next, back
    }

    [SerializeField]
    private TextMeshProUGUI label;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Color colorSelected;
    [SerializeField]
    private Color colorNormal;
    [SerializeField]
    private UnityEvent OnClick;
    [SerializeField]
    private ClickSoundType clickSound;

    private bool selected = false;
    /// <summary>
    /// Runs from 0 to 1. The background alpha is a fifth of it, so full highlight is alpha 0.2.
    /// </summary>
    private float fadeValue = 0;


    private void Start()
    {
        SetBackgroundAlpha(fadeValue);
        label.color = colorNormal;
    }

    private void OnDisable()
    {
        // Clears the selection when disabled, so the button does not come back highlighted. The
        // fade value is left as it is.
        selected = false;
        label.color = colorNormal;
    }

    private void Update()
    {
        if(selected && fadeValue < 1)
        {
            // Steps by six per unscaled second, so a full fade takes about a sixth of a second and
            // is not slowed or stopped by Time.timeScale.
            fadeValue += Time.unscaledDeltaTime * 6f;
            if(fadeValue >= 1f)
            {
                fadeValue = 1f;
            }

            SetBackgroundAlpha(fadeValue);

        }
        else if(!selected && fadeValue > 0)
        {
            fadeValue -= Time.unscaledDeltaTime * 6f;
            if (fadeValue < 0)
            {
                fadeValue = 0f;
            }

            SetBackgroundAlpha(fadeValue);
        }
    }

    private void SetBackgroundAlpha(float value)
    {
        Color newColor = background.color;
        newColor.a = value * 0.2f;
        background.color = newColor;
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        Click();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Select();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Deselect();
    }

    public void Select()
    {
        SoundPlayer.PlaySound(SoundPlayer.SoundBank.buttonHover.PickRandomSound(), SoundPlayer.ChannelType.ui, 0.7f, 1.2f);
        label.color = colorSelected;
        selected = true;
    }

    public void Deselect()
    {
        label.color = colorNormal;
        selected = false;
    }

    public void Click()
    {
        OnClick.Invoke();

        switch(clickSound)
        {
            case ClickSoundType.normal: SoundPlayer.PlaySound(BelowTheStone.SoundBank.GetBank().buttonClick, SoundPlayer.ChannelType.ui); break;
            case ClickSoundType.next: SoundPlayer.PlaySound(BelowTheStone.SoundBank.GetBank().buttonClickNext, SoundPlayer.ChannelType.ui); break;
            case ClickSoundType.back: SoundPlayer.PlaySound(BelowTheStone.SoundBank.GetBank().buttonClickBack, SoundPlayer.ChannelType.ui); break;
        }
    }
}
