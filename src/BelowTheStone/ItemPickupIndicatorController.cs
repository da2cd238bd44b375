/*
 * Spawns a child pickup indicator for each picked-up stack and folds in the first existing child
 * indicator of the same item type: that indicator's count is added to the new one, and the older
 * indicator is destroyed.
 */
using BelowTheStone.InventorySystem;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class ItemPickupIndicatorController : MonoBehaviour
    {
        [SerializeField]
        private Transform prefab;

        private int stackCount = 0;

        public void CreateIndicator(ItemStack dropStack)
        {
            if (dropStack == null) { return; }
            Transform instance = Instantiate(prefab, transform.position, Quaternion.Euler(0, 0, 0), transform);
            stackCount = dropStack.StackSize;

            // The loop variable shadows the transform property, and the loop stops at the first
            // match; e.g. an old count of 3 plus a new stack of 2 gives 5.
            foreach (Transform transform in transform)
            {
                if (transform.GetComponent<ItemPickupIndicator>().item == dropStack.ItemType)
                {
                    stackCount += transform.GetComponent<ItemPickupIndicator>().stackCount;
                    Destroy(transform.gameObject);
                    break;
                }
            }
            instance.GetComponent<ItemPickupIndicator>().item = dropStack.ItemType;
            instance.GetComponentInChildren<Image>().sprite = dropStack.ItemType?.InventorySprite;
            instance.GetComponentInChildren<ItemPickupIndicator>().stackCount = stackCount;
        }
    }
}
