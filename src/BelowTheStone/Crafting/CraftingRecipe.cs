// Database entry of a recipe: the ingredients it takes, the stack it makes and the crafting station (category and location) it belongs to.
using System;
using System.Collections.Generic;
using BelowTheStone.InventorySystem;
using BelowTheStone.NewDatabase;
using UnityEngine;

namespace BelowTheStone.Crafting
{
    public class CraftingRecipe : DatabaseElement
    {
        /// <summary>
        /// Flags let a recipe belong to several stations. For example, Blacksmith | Alchemy = 3.
        /// </summary>
        [Flags]
        public enum CraftRecipeCategory
        {
            None = 0,
            Blacksmith = 1 << 0,
            Alchemy = 1 << 1
        }

        public CraftRecipeCategory craftRecipeCategory;

        [SerializeField] private RecipeOutput recipeOutput = new RecipeOutput();
        [SerializeField] private List<Ingredient> ingredients = new List<Ingredient>();
        [SerializeField] private bool isHidden;

        public RecipeOutput RecipeOutput => recipeOutput;
        public ItemStack OutputItem => recipeOutput.ItemStack;
        public IList<Ingredient> Ingredients => ingredients;
        public bool IsHidden => isHidden;

        /// <summary>
        /// A recipe is valid when its output is valid and it has at least one ingredient, each with
        /// a type and a count above zero.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!OutputItem.IsValid || ingredients.Count == 0)
                    return false;

                foreach (Ingredient ingredient in ingredients)
                {
                    if (ingredient.ItemType == null || ingredient.ItemCount <= 0)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Takes the minimum, over all ingredients, of owned count divided by required count, using
        /// integer division. For example, needing 2 iron and 3 wood with 7 iron and 9 wood gives
        /// min(3, 3) = 3. An invalid recipe returns 0 before any division, so a count of zero is
        /// never divided by, and a valid recipe's non-empty list means int.MaxValue is never
        /// returned.
        /// </summary>
        public int HowManyItemsCanIMakeWith(InventoryBreakdown inventory)
        {
            if (!IsValid)
                return 0;

            int crafts = int.MaxValue;
            foreach (Ingredient ingredient in ingredients)
            {
                crafts = Mathf.Min(crafts, inventory.GetItemCount(ingredient.ItemType.ID32) / ingredient.ItemCount);
            }
            return crafts;
        }

        public ItemStack GenerateOutputItemStack()
        {
            return OutputItem.Copy();
        }

        /// <summary>
        /// True at the first ingredient of that type; ingredient counts play no part.
        /// </summary>
        public bool ContainsIngredient(ItemType itemType)
        {
            foreach (Ingredient ingredient in ingredients)
            {
                if (ingredient.ItemType == itemType)
                    return true;
            }
            return false;
        }
    }
}
