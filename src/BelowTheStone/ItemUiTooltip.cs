/*
 * Shows the tooltip for an item type while the pointer is over this element, and hides it when the
 * pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelowTheStone {
    public class ItemUiTooltip : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler {
        bool mouseOver = false;

        ItemType itemType;

        public void SetItemType(ItemType targetItemType) {
            itemType = targetItemType;
        }
        private void Update() {
            
        }
        /// <summary>
        /// No exit event reaches a disabled object, so a tooltip still open for this element is
        /// hidden here.
        /// </summary>
        private void OnDisable() {
            if (mouseOver) {
                MasterUI.HideTooltip();
            }
            mouseOver = false;
        }
        public void OnPointerEnter(PointerEventData eventData) {
            mouseOver = true;
            MasterUI.ShowTooltip(itemType);
        }

        public void OnPointerExit(PointerEventData eventData) {
            mouseOver = false;
            MasterUI.HideTooltip();
        }
    }
}
