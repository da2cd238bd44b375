/*
 * Consumes dropped item stacks that touch its trigger and fades an outline in as the player
 * approaches.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class TrashCan : MonoBehaviour
    {
        public SpriteRenderer outlineSprite;
        void OnTriggerEnter2D(Collider2D collider)
        {
            ItemDropEntity item = collider.transform.root.GetComponent<ItemDropEntity>();

            if(item != null)
            {
                // Asks for the entire stack size, with the trash can as the taker.
                item.TakeSomeItems(gameObject, item.ItemStack.StackSize);
            }
        }

        void Update()
        {
            float distance = Vector2.Distance(PlayerObject.Client.ObjectPosition(), gameObject.ObjectPosition());
            var color = outlineSprite.color;
            // Once clamped, alpha is 1 at 0.2 units or closer and 0 at 2 units or farther.
            color.a = MathUtil.Remap(distance, 0.2f, 2f, 1f, 0);
            color.a = Mathf.Clamp(color.a, 0, 1);
            outlineSprite.color = color;
        }
    }
}
