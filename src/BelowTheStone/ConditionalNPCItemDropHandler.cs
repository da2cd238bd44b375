/*
 * Chooses between an NPC's default dialog and a conditional one, based on the player's session
 * inventory. The check is active from Start until SetIsConditionalActive turns it off.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class ConditionalNPCItemDropHandler : MonoBehaviour
    {
        public enum itemDropCondition : uint {
            hasInventoryItems = 0,
            itemType = 1
        }

        [SerializeField] private DialogData conditionalDialog;
        private bool isConditionalActive = false;

        [SerializeField] itemDropCondition dropCondition;
        [SerializeField] private string itemNameCondition;
        [SerializeField] private global::ItemType itemTypeCondition;

        /// <summary>
        /// Overwritten with the session's main inventory on each check.
        /// </summary>
        private BelowTheStone.InventorySystem.Inventory playerInv = new BelowTheStone.InventorySystem.Inventory(32);

        private void Start() {
            isConditionalActive = true;
        }

        public bool GetIsConditionalActive() {
            return isConditionalActive;
        }

        public void SetIsConditionalActive(bool state) {
            isConditionalActive = state;
        }
        
        //clarification for isItemType condition: true is that player has item on manual dropped dialog
        public DialogData ConditionalItemDropCheck(DialogData defaultDialog) {

            if (!isConditionalActive) return defaultDialog;

            playerInv = Game.SessionData.PlayerInventory.MainInventory;

            switch (dropCondition) {
                case itemDropCondition.hasInventoryItems:
                    // Name mode: any non-empty slot whose text contains itemNameCondition,
                    // ignoring case, keeps the default dialog, and only when no slot matches is
                    // the conditional dialog returned; an empty itemNameCondition matches every
                    // non-empty slot.
                    foreach (var item in  playerInv.Items) {
                        if (!item.IsEmpty && item.ToString().ToLower().Contains(itemNameCondition.ToLower())) {
                            return defaultDialog;
                        }
                    }
                    return conditionalDialog;
                case itemDropCondition.itemType:
                    // Type mode works the other way: a slot with the matching ItemType returns the
                    // conditional dialog, and no match falls through to the default.
                    foreach (var item in playerInv.Items) {
                        if (!item.IsEmpty && item.ItemStack.ItemType == itemTypeCondition) {
                            return conditionalDialog;
                        }
                    }
                    break;
            }

            return defaultDialog;
        }
    }
}
