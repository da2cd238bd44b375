/*
 * Exposes the session's bank inventory and, on Awake, hides every child of the optional expansion
 * decor; with no decor assigned, nothing is hidden.
 */
using BelowTheStone.InventorySystem;
using UnityEngine;

namespace BelowTheStone
{
    public class BankInventory: MonoBehaviour
    {
        public Inventory Inventory => Game.SessionData.bankInventory;

        public Transform bankVisualExpansionDecor;

        private void Awake()
        {
            if (bankVisualExpansionDecor == null)
            {
                return;
            }
            if (bankVisualExpansionDecor.childCount > 0)
            {
                for (int i = 0; i < bankVisualExpansionDecor.childCount; i++)
                {
                    bankVisualExpansionDecor.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }
}
