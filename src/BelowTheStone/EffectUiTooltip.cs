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
        private void OnDisable() {
            mouseOver = false;
            MasterUI.HideTooltip();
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
