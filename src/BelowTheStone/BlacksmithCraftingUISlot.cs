/*
 * Shows one recipe row used by both the blacksmith and alchemy windows. Assigning CurrentRecipe
 * fills up to three ingredient tooltips plus the output tooltip and redraws the output and
 * ingredient icons. Select() writes the static selection of whichever window its
 * BlacksmithSlotControll type names, asks that window to scroll to the row and turns on the
 * highlight. SetCraftable dims and recolours rows the owner marks uncraftable.
 */
using BelowTheStone.Crafting;
using BelowTheStone.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class BlacksmithCraftingUISlot : MonoBehaviour, IUIInputNavigable
    {
        /// <summary>
        /// Writing this field directly skips the tooltip and icon refresh done by the CurrentRecipe
        /// setter.
        /// </summary>
        public CraftingRecipe currentRecipe;
        [SerializeField] private Transform[] selectedEffects;
        [SerializeField] private SoundEffectGroup selectSound;
        [SerializeField] private ItemStackDisplay outputItemDisplay;
        [SerializeField] private TextMeshProUGUI itemNameText;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private ItemUiTooltip tooltipMaster;
        [SerializeField] private ItemUiTooltip tooltipIngredient1;
        [SerializeField] private ItemUiTooltip tooltipIngredient2;
        [SerializeField] private ItemUiTooltip tooltipIngredient3;
        
        /// <summary>
        /// One display per child of "Ingredients", in child order; ingredient i is drawn in display
        /// i.
        /// </summary>
        private ItemStackDisplay[] ingredientsDisplays;

        //Alchemy
        private BlacksmithSlotControll control;
        
        public int slotIndex;

        private bool selected;
        
        void Awake()
        {
            // The row must have a direct child named "Ingredients".
            Transform ingredientsParent = transform.Find("Ingredients");
            ingredientsDisplays = new ItemStackDisplay[ingredientsParent.childCount];
            for (int i = 0; i < ingredientsDisplays.Length; i++)
            {
                ingredientsDisplays[i] = ingredientsParent.GetChild(i).GetComponentInChildren<ItemStackDisplay>();
            }

            control = GetComponent<BlacksmithSlotControll>();
        }
        
        private void OnValidate()
        {
            // Reruns Awake so the display array exists when values change outside play mode.
            Awake();
            UpdateItemDisplay();
        }

        public CraftingRecipe CurrentRecipe
        {
            get { return currentRecipe; }
            set
            {
                currentRecipe = value;
                if (currentRecipe != null)
                {
                    tooltipMaster.SetItemType(currentRecipe.OutputItem.ItemType);

                    // With fewer than three ingredients, the unused tooltips keep whatever item
                    // type they had before.
                    if (currentRecipe.Ingredients.Count >= 1)  tooltipIngredient1.SetItemType(currentRecipe.Ingredients[0].ItemType);
                    if (currentRecipe.Ingredients.Count >= 2)  tooltipIngredient2.SetItemType(currentRecipe.Ingredients[1].ItemType);
                    if (currentRecipe.Ingredients.Count >= 3)  tooltipIngredient3.SetItemType(currentRecipe.Ingredients[2].ItemType);
                }
                UpdateItemDisplay();
            }
        }

        public void UpdateItemDisplay()
        {
            bool valid = currentRecipe != null;
            outputItemDisplay.ShowItem(valid);
            itemNameText.text = string.Empty;
            if (valid)
            {
                // Falls back to a placeholder name when the recipe has no output type.
                itemNameText.text = currentRecipe.RecipeOutput.ItemType?.DisplayName ?? "[invalid recipe output]";
                outputItemDisplay.SetItemImage(currentRecipe.RecipeOutput.ItemType);
                outputItemDisplay.SetStackSizeText(currentRecipe.RecipeOutput.ItemStack.StackSize);
            }
            for (var i = 0; i < ingredientsDisplays.Length; i++)
            {
                // Displays past the ingredient count are hidden, and ingredients past the display
                // count are not drawn.
                bool showIngredient = valid && i < currentRecipe.Ingredients.Count;
                ingredientsDisplays[i].ShowItem(showIngredient);
                if (showIngredient)
                {
                    ingredientsDisplays[i].SetItemImage(currentRecipe.Ingredients[i].ItemType);
                    ingredientsDisplays[i].SetStackSizeText(currentRecipe.Ingredients[i].ItemCount);
                }
            }
        }

        public void Select(bool select, bool instant = false)
        {
            selected = select;
            foreach (Transform effect in selectedEffects)
            {
                effect.gameObject.SetActive(select);
            }
            // instant skips the select sound, for example when the highlight is set silently.
            if (!instant)
            {
                SoundPlayer.PlaySound(selectSound, SoundPlayer.ChannelType.ui);
            }
        }

    //Alchemy control    
        public void Select()
        {
            // The owning window is found by object name, so an object named "Blacksmith UI" or
            // "Alchemist UI" must exist.
            if (control.type == BlacksmithSlotControll.Type.blacksmith)
            {
                BlacksmithCraftingUI.selectedSlot = this;
                BlacksmithCraftingUI.selectedRecipe = currentRecipe;

                GameObject.Find("Blacksmith UI").GetComponent<BlacksmithCraftingUI>().ScrollToSelected();
            }
            else if (control.type == BlacksmithSlotControll.Type.alchemy)
            {
                AlchemyCraftingUI.selectedSlot = this;
                AlchemyCraftingUI.selectedRecipe = currentRecipe;

                GameObject.Find("Alchemist UI").GetComponent<AlchemyCraftingUI>().ScrollToSelected();
            }
            
            Select(true);
        }

        public void Deselect()
        {
            Select(false);
        }
        
        public void SetCraftable(bool craftable)
        {
            // Uncraftable rows are 75% opaque, not interactable and have a red-tinted name.
            canvasGroup.alpha = craftable ? 1f : 0.75f;
            canvasGroup.interactable = craftable;
            itemNameText.color = craftable ? Color.white : new Color(0.94f, 0.4606f, 0.4606f);
        }
    }
}
