/*
 * Shows one color swatch whose border reflects two separate flags: hover (mouseIn) and chosen
 * (selected). Pointer events and UI input navigation both lead into Select, Deselect and Click,
 * and each change ends in UpdateBorderColor. A click marks the button chosen and calls the
 * callback stored by Setup, so Setup must run before the first click.
 */
using BelowTheStone.UI;
using BelowTheStone;
using static BelowTheStone.CustomizationLibrary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IUIInputNavigable, IUIInputClickable {

    [SerializeField]
    private Image border;

    [SerializeField]
    private Image color;

    private ColorDefinition colorDefinition;

    // Color options
    [SerializeField]
    private Color colorOver = Color.gray;
    [SerializeField]
    private Color colorSelected = Color.white;
    [SerializeField]
    private Color colorNormal = Color.black;

    private UnityAction OnSelected;

    private bool mouseIn;

    private bool selected;

    public ColorDefinition ColorDefinition {

        get { return colorDefinition; }
    }

    /// <summary>
    /// Clearing both flags means a re-enabled button starts unhovered and unchosen, with the normal
    /// border.
    /// </summary>
    private void OnDisable() {
        selected = false;
        mouseIn = false;

        UpdateBorderColor();
    }

    // Use this for initialization
    private void Start() {

        UpdateBorderColor();
    }

    /// <summary>
    /// The chosen state wins over hover. A selected button gets colorSelected even while hovered;
    /// only an unchosen, hovered button gets colorOver, and every other case gets colorNormal.
    /// </summary>
    private void UpdateBorderColor() {

        border.color = selected ? colorSelected : colorNormal;

        if(!selected && mouseIn) {

            border.color = colorOver;
        }
    }

    // Update is called once per frame
    private void Update() {

    }


    /// <summary>
    /// Sets the chosen state from outside. Besides OnDisable, this is the only way to clear it so
    /// that Click can fire again.
    /// </summary>
    public void Select(bool select) {

        selected = select;
        UpdateBorderColor();
    }

    // ColorDefinition      - Definition object for this color
    // onSelectedCallback   - Callback to call when clicked
    public void Setup(ColorDefinition targetColor, UnityAction onSelectedCallback) {

        OnSelected = onSelectedCallback;
        colorDefinition = targetColor;

        // Apply a preview color
        color.color = colorDefinition.previewColor;
    }

    public void OnPointerClick(PointerEventData eventData) {

        Click();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        Select();
    }

    public void OnPointerExit(PointerEventData eventData) {
        Deselect();
    }

    /// <summary>
    /// Marks hover, not the chosen state that Select(bool) controls; the early return keeps the
    /// hover sound from replaying while the pointer stays inside.
    /// </summary>
    public void Select() {

        if(mouseIn) {

            return;
        }

        // Play a sound if mouse wasn't in alreaady
        SoundPlayer.PlaySound(SoundPlayer.SoundBank.buttonHover, SoundPlayer.ChannelType.ui);

        // Mouse is in!
        mouseIn = true;
        UpdateBorderColor();
    }

    public void Deselect() {

        mouseIn = false;
        UpdateBorderColor();
    }

    public void Click() {

        // Don't do anything if we are already selected
        if(selected) {

            return;
        }

        SoundPlayer.PlaySound(SoundPlayer.SoundBank.hotbarSlotChange, SoundPlayer.ChannelType.ui);

        selected = true;

        UpdateBorderColor();
        // The callback runs only on the first click after the chosen state was cleared.
        OnSelected.Invoke();
    }


}
