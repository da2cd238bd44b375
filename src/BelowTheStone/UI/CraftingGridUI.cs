/*
 * Binds each CraftingSlotUI found under the container to the craftable item at the same index,
 * pushing every recipe again on each frame.
 */
using BelowTheStone.Crafting;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.UI
{
    public class CraftingGridUI : MonoBehaviour
    {
        [SerializeField] private Transform craftingSlotsContainer;

        private List<CraftingSlotUI> craftingSlots;

        private void Start ()
        {
            var craftingManager = CraftingManager.current;
            craftingSlots = new List<CraftingSlotUI>(craftingManager.CraftableItems.Count);
            craftingSlots.AddRange(craftingSlotsContainer.GetComponentsInChildren<CraftingSlotUI>());
        }

        private void Update ()
        {
            var craftableItems = CraftingManager.current.CraftableItems;

            // The loop runs over slots, so CraftableItems needs at least as many entries as there
            // are slots.
            for (int i = 0; i < craftingSlots.Count; i++)
            {
                craftingSlots[i].SetRecipe(craftableItems[i]);
            }
        }
    }
}
