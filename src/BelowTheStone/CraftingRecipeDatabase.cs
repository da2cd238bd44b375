/*
 * Keeps crafting recipes from two sources: the "CraftingRecipe" category of the first SODatabase,
 * read by index, and recipes added at runtime, stored in insertion order and keyed by output item
 * type. The static constructor runs on first use of any member and performs the database lookup.
 */
using BelowTheStone.Crafting;
using BelowTheStone.NewDatabase;
using System.Collections.Generic;

namespace BelowTheStone
{
    public static class CraftingRecipeDatabase
    {
        private static SODatabase db;
        private static SOCategoryList craftingDatabase;
        private static List<CraftingRecipe> mainRecipeList = new List<CraftingRecipe>(100);
        private static SortedList<ItemType, CraftingRecipe> outputSortedList = new SortedList<ItemType, CraftingRecipe>(100, new ItemTypeNameComparer());
        private static int totalRecipes = 0;

        /// <summary>
        /// Counts the database category only; recipes passed to AddRecipe or AddRecipes do not
        /// change it.
        /// </summary>
        public static int TotalRecipes { get => craftingDatabase.Count; }

        static CraftingRecipeDatabase()
        {
            db = SODatabase.FindFirstDatabase();
            craftingDatabase = db.SortedDatabase.GetCategory("CraftingRecipe");
        }

        public static CraftingRecipe GetRecipeAtIndex(int index)
        {
            // Valid indices run from 0 to TotalRecipes - 1.
            return (CraftingRecipe)craftingDatabase.Values[index];
        }

        public static void AddRecipe(CraftingRecipe recipe)
        {
            mainRecipeList.Add(recipe);
            // SortedList.Add throws when the key is already present, and keys compare by item-type
            // name, so two recipes whose outputs share a name cannot both be added.
            outputSortedList.Add(recipe.OutputItem.ItemType, recipe);
        }

        public static void AddRecipes(List<CraftingRecipe> recipes)
        {
            mainRecipeList.AddRange(recipes);
            foreach (CraftingRecipe recipe in recipes)
            {
                outputSortedList.Add(recipe.OutputItem.ItemType, recipe);
            }
        }
    }

    public class ItemTypeNameComparer : IComparer<ItemType>
    {
        public int Compare(ItemType x, ItemType y)
        {
            return x.name.CompareTo(y.name);
        }
    }
}
