/*
 * Fades a canvas group in to alpha 0.25 when the client player's normalized health falls to or
 * below a threshold, and back to 0 when it rises above it. Alpha moves by at most 0.5 per second.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class LowHealthOverlay : MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup = null;
        [SerializeField] private float lowHealthNormalized = 0.3f;

        private IHealth health;
        private float lastHealthNormalized = -1.0f;
        private float currentAlpha;
        private float targetAlpha;


        void Start()
        {
            health = PlayerObject.Client.Health;
            // Seeded from the current health, so a player who starts at or below the threshold
            // gets no overlay until health goes above it and falls again.
            lastHealthNormalized = health.normalized;
            currentAlpha = canvasGroup.alpha;
        }

        void Update()
        {
            if (currentAlpha != targetAlpha)
            {
                // At 0.5 per second, a fade from 0 to 0.25 takes half a second.
                currentAlpha = Mathf.MoveTowards(currentAlpha, targetAlpha, 0.5f * Time.deltaTime);
                canvasGroup.alpha = currentAlpha;
            }

            // Only a crossing of the threshold changes the target. With the default of 0.3, a drop
            // from 0.5 to 0.2 sets 0.25, and a further drop from 0.2 to 0.1 changes nothing.
            if (lastHealthNormalized != health.normalized)
            {
                if(lastHealthNormalized > lowHealthNormalized && 
                    health.normalized <= lowHealthNormalized)
                {
                    //Turn the low health overlay on
                    targetAlpha = 0.25f;
                }
                else if(lastHealthNormalized <= lowHealthNormalized &&
                    health.normalized > lowHealthNormalized)
                {
                    //Turn off the low health overlay
                    targetAlpha = 0.0f;
                }
                lastHealthNormalized = health.normalized;
            }
        }
    }
}
