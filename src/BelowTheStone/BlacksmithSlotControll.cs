/*
 * Makes a clicked crafting slot the one selected slot for its panel, blacksmith or alchemy as set
 * by type. The selected slot and its recipe live in static fields of that panel's UI class, so
 * every slot of a kind shares one selection. The old slot is told to unselect, then the clicked
 * one is stored, highlighted and its recipe published.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelowTheStone {
    public class BlacksmithSlotControll : MonoBehaviour, IPointerClickHandler {
        public enum Type {
            blacksmith,
            alchemy
        }
        public Type type;

        BlacksmithCraftingUISlot slot;

        void Awake() {
            slot = GetComponent<BlacksmithCraftingUISlot>();
        }
        public void OnPointerClick(PointerEventData eventData) {
            if (type == Type.blacksmith) {
                if (BlacksmithCraftingUI.selectedSlot != null) {
                    BlacksmithCraftingUI.selectedSlot.Select(false);
                }
                BlacksmithCraftingUI.selectedSlot = slot;
                slot.Select(true);
                BlacksmithCraftingUI.selectedRecipe = slot.currentRecipe;
            } else if(type == Type.alchemy) {
                if (AlchemyCraftingUI.selectedSlot != null) {
                    AlchemyCraftingUI.selectedSlot.Select(false);
                }
                AlchemyCraftingUI.selectedSlot = slot;
                slot.Select(true);
                AlchemyCraftingUI.selectedRecipe = slot.currentRecipe;
            }
        }
    }
}
