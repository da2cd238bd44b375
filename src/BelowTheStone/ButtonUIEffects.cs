/*
 * Plays hover and click sounds on the UI channel and tints a label by whether the control on the
 * same object is interactable. When an IBelowTheStone_UI component is present, the hover sound
 * comes from its OnHover event and the click sound from a BelowTheStone_Button's onClick;
 * otherwise the pointer handlers play them directly. ExecuteAlways makes Update recolour the label
 * in the editor as well.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace BelowTheStone
{
    [ExecuteAlways]
    public class ButtonUIEffects : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
    {
        [SerializeField] private SoundEffectGroup clickSound;
        [SerializeField] private SoundEffectGroup hoverSound;
        [SerializeField] private TextMeshProUGUI buttonLabel;
        [SerializeField] private Color labelColor;
        [SerializeField] private Color disabledColor;
        private BelowTheStone_Button button;
        private IBelowTheStone_UI generalUI;
        private Selectable generalUI2;

        private void Awake()
        {
            button = GetComponent<BelowTheStone_Button>();
            generalUI = GetComponent<IBelowTheStone_UI>();
            generalUI2 = GetComponent<Selectable>();
            if (button)
                button.onClick.AddListener(() => SoundPlayer.PlaySound(clickSound, SoundPlayer.ChannelType.ui));
            if (generalUI != null)
                generalUI.OnHover += () => SoundPlayer.PlaySound(hoverSound, SoundPlayer.ChannelType.ui);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Plays only when no IBelowTheStone_UI component exists, because otherwise the OnHover
            // subscription from Awake already plays the hover sound and it would play twice.
            if (generalUI == null)
                SoundPlayer.PlaySound(hoverSound, SoundPlayer.ChannelType.ui);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (generalUI == null)
                SoundPlayer.PlaySound(clickSound, SoundPlayer.ChannelType.ui);
        }

        private void Update()
        {
            if(buttonLabel)
            {
                Color newColor = labelColor;
                // IBelowTheStone_UI takes priority, and the plain Selectable is checked only as a
                // fallback; with neither present, the label keeps labelColor.
                if (generalUI != null)
                {
                    if (!generalUI.IsInteractible)
                        newColor = disabledColor;
                }
                else if (generalUI2 && !generalUI2.IsInteractable())
                {
                    newColor = disabledColor;
                }

                buttonLabel.color = newColor;
            }
        }
    }
}
