/*
 * Drives an inventory slot's image and stack-size label, and plays a short pop animation that
 * shrinks the image from double size back to normal.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    // UI visuals only for inventory items. Handles the item image and the stack size text.
    public class ItemSlotUIVisuals : MonoBehaviour
    {
        [SerializeField]
        private Image itemImage;
        [SerializeField]
        private TextMeshProUGUI stackSizeText;

        int lastSize;

        public void SetItemTypeImage(ItemType itemType)
        {
            itemImage.sprite = itemType?.InventorySprite;
        }

        public void SetSizeText(int size)
        {
            // Counts of 1 or less show no number, so a single item has a blank label.
            if (size > 1)
            {
                stackSizeText.text = size.ToString();
            }
            else
            {
                stackSizeText.text = "";
            }
            lastSize = size;
        }

        public void SetItemVisible(bool visible)
        {
            itemImage.enabled = visible;
            stackSizeText.enabled = visible;
        }

        public void AnimateItemImage()
        {
            // Stopping first restarts the pop from double scale if it is triggered again
            // mid-animation.
            StopAllCoroutines();
            StartCoroutine(ItemImageAnimation());
        }

        private IEnumerator ItemImageAnimation()
        {
            float animTimer = 0.2f;
            Vector2 startScale = new Vector2(2f, 2f);
            Vector2 endScale = new Vector2(1f, 1f);
            while (animTimer > 0)
            {
                // The pop runs for 0.2 seconds; e.g. after 0.1 seconds normalTime is 0.5 and the
                // scale is 1.5.
                float normalTime = (0.2f - animTimer) / 0.2f;
                Vector2 scale = Vector2.Lerp(startScale, endScale, normalTime);

                itemImage.transform.localScale = new Vector3(scale.x, scale.y, 1f);

                animTimer -= Time.deltaTime;
                yield return null;
            }
            // The last frame usually stops short of normalTime 1, so the scale is snapped to
            // exactly 1.
            itemImage.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
