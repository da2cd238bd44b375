/*
 * Declares a static class whose only member, its static constructor, is empty.
 */
using UnityEngine;

namespace BelowTheStone.Crafting
{
    static class CraftingRecipes
    {
        static CraftingRecipes()
        {
        }
    }
}
