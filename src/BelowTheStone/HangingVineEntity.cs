/*
 * Sways a chain of vine rigidbodies with random wind and switches their physics off while the
 * player is at least 10 units away. Awake gathers every Rigidbody2D under the parent of rbToPush,
 * including inactive ones. Update toggles their simulation by distance, and FixedUpdate starts
 * one-second gusts by chance and pushes each segment during them.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class HangingVineEntity : MonoBehaviour
    {
        [SerializeField] private Rigidbody2D rbToPush;
        [SerializeField] private Transform vineChain;

        private InlineTimer gustTimer = new InlineTimer();

        private Rigidbody2D[] vineRBs;

        private float wind;

        private void Awake()
        {
            vineRBs = rbToPush.transform.parent.GetComponentsInChildren<Rigidbody2D>(true);
        }

        private void Update()
        {
            bool distantEnough = Vector2.Distance(PlayerObject.Client.transform.position, transform.position) >= 10.0f;
            // The simulated flag of rbToPush stands for the whole set, so the loops only run when
            // the state actually needs to change.
            if(distantEnough && rbToPush.simulated)
            {
                foreach(var rb in vineRBs)
                {
                    rb.simulated = false;
                }
            }
            if(!distantEnough && !rbToPush.simulated)
            {
                foreach (var rb in vineRBs)
                {
                    rb.simulated = true;
                }
            }
        }

        private void FixedUpdate()
        {
            float localWind = 0.0f;
            gustTimer.Update();
            // About one physics step in 400 adds a one-step kick of up to 5 either way, which only
            // reaches rbToPush and only while a gust is running.
            if(UnityEngine.Random.Range(0, 400) == 0)
            {
                localWind = UnityEngine.Random.Range(-5f, 5f);
            }
            // A new gust can start only after the previous one ends, with roughly a 1 in 200
            // chance per step.
            if(!gustTimer.Running && UnityEngine.Random.Range(0, 200) == 0)
            {
                gustTimer.Restart(1.0f);
                wind = UnityEngine.Random.Range(-1.0f, 1.0f);
            }

            if(gustTimer.Running)
            {
                rbToPush.AddForceAtPosition(new Vector2(wind / 2 + localWind, 0.0f), rbToPush.GetRelativePoint(Vector2.down));
                for(int i = 0; i < vineRBs.Length; ++i)
                {
                    Rigidbody2D rb = vineRBs[i];
                    // Force grows with the square of the index: with four segments t is 0, 1/16,
                    // 1/4 and 9/16, so the later segments swing most.
                    float t = (float)i / vineRBs.Length;
                    t *= t;
                    rb.AddForceAtPosition(new Vector2(wind * t, 0.0f), rb.GetRelativePoint(Vector2.down));
                }
            }
        }
    }
}
