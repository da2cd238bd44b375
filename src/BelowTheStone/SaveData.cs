// The plain serializable records a PlayerProfile is saved as: the character, inventories by item NameID, NPCs, creatures and game events.
using System;
using System.Collections.Generic;
using BelowTheStone.InventorySystem;

namespace BelowTheStone
{
    /// <summary>
    /// A container for the nested records; only InventoryData has behaviour.
    /// </summary>
    public static class SaveData
    {
        [Serializable]
        public class CharacterDescription
        {
            /// <summary>
            /// The appearance fields are indices into the available options, and colours are
            /// referred to by id strings.
            /// </summary>
            public string characterName;
            public int hairIndex;
            public int beardIndex;
            public int bodyIndex;
            public string hairColorId;
            public string beardColorId;
        }

        [Serializable]
        public class InventoryData
        {
            /// <summary>
            /// The list index is the slot position.
            /// </summary>
            public List<ItemData> slots = new List<ItemData>();

            // One entry per slot, in slot order; an empty slot is stored as null.
            public void FromInventory(Inventory inventory)
            {
                // Cleared first, so repeated calls replace the list instead of appending to it.
                slots.Clear();
                foreach (InventorySlot slot in inventory.Items)
                {
                    if (slot.IsEmpty)
                    {
                        // The null entry keeps later slots at their own indices.
                        slots.Add(null);
                    }
                    else
                    {
                        ItemData itemData = new ItemData();
                        // The item is stored by its NameID string and stack size, not by
                        // reference.
                        itemData.id = slot.ItemStack.ItemType.NameID;
                        itemData.count = slot.ItemStack.StackSize;
                        slots.Add(itemData);
                    }
                }
            }
        }

        [Serializable]
        public class ItemData
        {
            public string id;
            public int count;
        }

        [Serializable]
        public class NpcData
        {
            public string id;
            /// <summary>
            /// Whether the player has visited this NPC.
            /// </summary>
            public bool visited;
        }

        [Serializable]
        public class CreatureData
        {
            public string id;
            /// <summary>
            /// Per-creature tallies saved with the profile.
            /// </summary>
            public int kills;
            public int rank;
        }

        [Serializable]
        public class GameEventsData
        {
            public bool tutorialFinished;
        }
    }
}
