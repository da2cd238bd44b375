/*
 * Grows an object's scale along a curve after a short delay, stops updating once full, and
 * destroys the object after 300 seconds.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class Spill : MonoBehaviour
    {
        public AnimationCurve spillCurve = AnimationCurve.Linear(0, 0, 1, 1);

        public float speed = 2;
        public float startDelay = 0.2f;

        float timer;

        void Start()
        {
            // Starting at -startDelay holds growth back; with speed 2 and delay 0.2, growth starts
            // after 0.1 s and completes at 0.6 s.
            timer -= startDelay;

            UpdateVisuals();
            Destroy(gameObject, 300);
        }
    
        void Update()
        {
            timer += Time.deltaTime * speed;

            if (timer >= 1)
            {
                timer = 1;
                enabled = false;
            }

            if (timer > 0)
            {
                UpdateVisuals();
            }
        }

        private void UpdateVisuals() 
        {
            transform.localScale = Vector3.one * spillCurve.Evaluate(timer);
        }
    }
}
