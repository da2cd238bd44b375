/*
 * Shows up to three recipe ingredients, each with two image and counter pairs: indices 0 to 2 show
 * how many the player holds across bag and bank, and 3 to 5 show how many the chosen craft amount
 * uses. SetCraftAmount must run before SetIngredientImages, because the used counts and the text
 * color come from its stored values. Both inventory breakdowns are rebuilt on every
 * SetIngredientImages call.
 */
using System.Collections.Generic;
using BelowTheStone.Crafting;
using BelowTheStone.InventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone {
    public class HeldIngredientDisplay : MonoBehaviour {

        [SerializeField]
        private List<Image> ingredientImage;

        [SerializeField]
        private List<TextMeshProUGUI> ingredientCount;

        InventoryBreakdown playerInvBreakdown = new InventoryBreakdown();
        InventoryBreakdown bankInvBreakdown = new InventoryBreakdown();

        private int buildCount;
        Color ingredientColor = Color.white;

        // which of the three ingredient images and counters are shown
        bool[] show = new bool[3];

        /// <summary>
        /// The show flags start false, so all six pairs are hidden until a recipe is set.
        /// </summary>
        public void Awake() {
            ShowItem(show[0], show[1], show[2]);
        }
        // SetIngredientImages updates the visual images of the ingredients needed to craft the recipe
        public void SetIngredientImages(CraftingRecipe currentRecipe) {
            playerInvBreakdown.SetToInventory(Game.SessionData.PlayerInventory.MainInventory);
            bankInvBreakdown.SetToInventory(Game.SessionData.bankInventory);
            if (currentRecipe == null) {
                ShowItem(false, false, false);
                return;
            }

            // Recipes are expected to have at most three ingredients, matching the three show
            // flags and the six images and counters.
            show[0] = show[1] = show[2] = false;
            for (int i = 0; i < currentRecipe.Ingredients.Count; i++) {
                Image m_ingredient = ingredientImage[i];
                Image c_ingredient = ingredientImage[i + 3];

                m_ingredient.sprite = c_ingredient.sprite = currentRecipe.Ingredients[i].ItemType?.InventorySprite;

                show[i] = true; // note which counters we want to show

                UpdateTotalHeldIngredientCounter(currentRecipe.Ingredients[i].ItemType, i);
                UpdateHeldIngredientUsedCounter(currentRecipe.Ingredients[i].ItemCount, i + 3);
            }
            ShowItem(show[0], show[1], show[2]);
        }

        /// <summary>
        /// Sums the ingredient over the bag and bank breakdowns and caps the text above 999, e.g.
        /// 600 held plus 500 banked gives 1100, which shows "999+" in green instead of the craft
        /// color.
        /// </summary>
        public void UpdateTotalHeldIngredientCounter(ItemType ingredient, int index) {
            int playerIngredientCount = playerInvBreakdown.GetItemCount(ingredient.ID32);
            playerIngredientCount += bankInvBreakdown.GetItemCount(ingredient.ID32);
            if (playerIngredientCount > 999) {
                ingredientCount[index].text = "999+";
                ingredientCount[index].color = Color.green;
            }
            else {
                ingredientCount[index].color = ingredientColor;
                ingredientCount[index].text = playerIngredientCount.ToString();
            }
        }

        /// <summary>
        /// The used amount is the per-craft count times buildCount, e.g. 2 per craft and 5 crafts
        /// shows 10.
        /// </summary>
        public void UpdateHeldIngredientUsedCounter(int itemMultiplier, int index) {
            ingredientCount[index].text = (itemMultiplier * buildCount).ToString();
            ingredientCount[index].color = ingredientColor;
        }

        public void SetCraftAmount(int count, Color color) {
            buildCount = count;
            ingredientColor = color;
        }

        /// <summary>
        /// Each flag toggles one ingredient's held pair and its used pair together.
        /// </summary>
        public void ShowItem(bool showIngredient1, bool showIngredient2, bool showIngredient3) {
            ingredientImage[0].enabled = ingredientCount[0].enabled = ingredientImage[3].enabled = ingredientCount[3].enabled = showIngredient1;
            ingredientImage[1].enabled = ingredientCount[1].enabled = ingredientImage[4].enabled = ingredientCount[4].enabled = showIngredient2;
            ingredientImage[2].enabled = ingredientCount[2].enabled = ingredientImage[5].enabled = ingredientCount[5].enabled = showIngredient3;
        }
    }
}
