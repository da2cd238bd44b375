/*
 * Shows a tooltip with this element's name and description while the pointer is over it, and hides
 * it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelowTheStone
{
    public class UIElementTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private bool mouseOver;
        [SerializeField]
        private string subjectName;
        [SerializeField]
        private string description;

        private void OnDisable()
        {
            // Hides the tooltip if the element is disabled while hovered, so the tooltip is not
            // left showing.
            if (mouseOver)
            {
                MasterUI.HideTooltip();
            }
            mouseOver = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            mouseOver = true;
            MasterUI.ShowTooltip(subjectName, description);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            mouseOver = false;
            MasterUI.HideTooltip();
        }
    }
}
