using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class ItemPickupIndicator : MonoBehaviour
    {
        [SerializeField]
        private float animationDelay = 0.8f; // This is the time for the animation to end
        [SerializeField]
        private float verticalMoveAmount = 50; // Number of pixels to move vertically over the course of the animation.
        private Vector2 startPos;
        private Vector2 endPos;

        private Image image;
        private TextMeshProUGUI text;

        /// <summary>
        /// This is how many times the player picks up this item total... not how many of the item are in the stack.
        /// </summary>
        public int stackCount;

        /// <summary>
        /// This is the item the player picked up, it is used to combine indicators.
        /// </summary>
        public ItemType item;

        private InlineTimer timer;

        private void Start()
        {
            image = GetComponentInChildren<Image>();
            text = GetComponentInChildren<TextMeshProUGUI>();
            text.text = " +" + stackCount.ToString();
            timer = new InlineTimer(animationDelay);
            timer.Start();
            startPos = transform.position;

            endPos.x = startPos.x;
            endPos.y = startPos.y + verticalMoveAmount;
        }

        private void Update()
        {
            if (timer.Running)
            {
                transform.position = Vector3.Lerp(startPos, endPos, timer.NormalizedTime);

                float alpha = 1 - timer.NormalizedTime;
                image.color = new Color(1, 1, 1, alpha);
                text.alpha = alpha;

            }

            if (timer.Update())
            {
                Destroy(gameObject);
            }
        }

    }
}
