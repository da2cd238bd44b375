/*
 * Shows an item's image and stack count in a UI element, raising onNewItemSelected when the
 * displayed type changes and blinking the image when the count grows.
 */
using BelowTheStone.InventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BelowTheStone {
    public class ItemStackDisplay : MonoBehaviour {
        [SerializeField]
        private Image itemImage;
        [SerializeField]
        private TextMeshProUGUI stackSizeText;
        [SerializeField]
        private UnityEvent onNewItemSelected;

        private ItemType currentItemDisplayed;
        /// <summary>
        /// The event fires only when an already shown item is replaced by a different type, not for
        /// the first item. Visibility follows the item type's conversion to bool, so an absent type
        /// hides both the image and the count.
        /// </summary>
        public void SetItemImage(ItemType itemType) {
            if (currentItemDisplayed && currentItemDisplayed != itemType) {
                OnNewItemSelected();
            }
            currentItemDisplayed = itemType;
            itemImage.sprite = itemType?.InventorySprite;
            ShowItem(itemType);
        }

        public void SetImage(Sprite sprite) {
            itemImage.sprite = sprite;
        }

        int lastStackSize = -1;
        /// <summary>
        /// lastStackSize starts at -1, so the first call never blinks; after that only a rise
        /// blinks, e.g. 3 to 5 blinks but 5 to 3 does not. Counts of 1 or less show no text.
        /// </summary>
        public void SetStackSizeText(int stackSize) {
            if (lastStackSize != stackSize && lastStackSize >= 0 && stackSize > lastStackSize) {
                TransformAnimator.PlayBlinkAnimation(itemImage.transform, 5, 0.3f);
            }
            lastStackSize = stackSize;
            if (stackSize > 1) {
                stackSizeText.text = stackSize.ToString();
            } else {
                stackSizeText.text = "";
            }
        }

        public void OnNewItemSelected() {
            onNewItemSelected?.Invoke();
        }

        public void SetToDisplayItemDescriptor(ItemStackPrototype itemDescriptor) {
            SetItemImage(itemDescriptor.type);
            SetStackSizeText(itemDescriptor.stackSize);
        }

        public void ShowItem(bool show) {
            itemImage.enabled = show;
            stackSizeText.enabled = show;
        }
    }
}
