/*
 * Runs a particle effect for stopTime seconds, then stops emission and fades a 2D light out. The
 * stopping flag switches Update from the first phase to the second once.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class BurningEffect : MonoBehaviour
    {
        [SerializeField]
        ParticleSystem particles;

        [SerializeField]
        UnityEngine.Rendering.Universal.Light2D targetLight;
        
        [SerializeField]
        float stopTime = 1;

        float timer;
        bool stopping;
        
        void Start()
        {

        }

        void Update()
        {
            if (!stopping)
            {
                timer += Time.deltaTime;

                if (timer >= stopTime)
                {
                    particles.Stop();
                    stopping = true;
                }
            }
            else if (stopping) 
            {
                // Fades at 3 intensity units per second, so a light at 1.5 reaches zero after 0.5
                // s; the clamp below keeps it from going negative.
                targetLight.intensity -= Time.deltaTime * 3f;

                if (targetLight.intensity < 0f)
                    targetLight.intensity = 0f;
            }
        }

        public void ResetTime() {
        }
    }
}
