/*
 * Shows the tooltip for an applied effect while the pointer is over this element, and hides it
 * when the pointer leaves.
 */
using BelowTheStone.EntityEffects;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelowTheStone {
    public class EffectUiTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        bool mouseOver = false;
        AppliedEffect effect;

        public void SetEffect(AppliedEffect effect) {
            this.effect = effect;
        }
        /// <summary>
        /// A disabled object gets no pointer-exit event, so the tooltip is hidden here if the
        /// pointer was still over it.
        /// </summary>
        private void OnDisable() {
            if (mouseOver) {
                MasterUI.HideTooltip();
            }
            mouseOver = false;
        }
        public void OnPointerEnter(PointerEventData eventData) {
            mouseOver = true;
            MasterUI.ShowTooltip(effect);
        }

        public void OnPointerExit(PointerEventData eventData) {
            mouseOver = false;
            MasterUI.HideTooltip();
        }
    }
}
