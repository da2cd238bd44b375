/*
 * Shows a crafting recipe's output item in a slot: SetRecipe only stores the recipe, and Update
 * pushes its type, count and visibility to the sibling ItemSlotUIVisuals every frame.
 */
using BelowTheStone.Crafting;
using UnityEngine;

namespace BelowTheStone {

    public class CraftingSlotUIVisuals : MonoBehaviour {
        ItemSlotUIVisuals slotVisuals;
        CraftingRecipe renderedRecipe;

        void Awake() {
            slotVisuals = GetComponent<ItemSlotUIVisuals>();
        }

        void Update() {
            // With no recipe the type is null, the count is 0 and the item is hidden.
            slotVisuals.SetItemTypeImage(renderedRecipe?.OutputItem.ItemType);
            slotVisuals.SetSizeText(renderedRecipe?.OutputItem.StackSize ?? 0);
            slotVisuals.SetItemVisible(renderedRecipe != null);
        }

        public void SetRecipe(CraftingRecipe recipe) {
            renderedRecipe = recipe;
        }
    }
}
