/*
 * Turns a moving Rigidbody2D's travel into footsteps. Each physics step it treats tiny velocity
 * components as zero, decides whether the body is walking, and adds the distance moved. When the
 * total passes playSoundAfterDistance, it plays the walk sound and can shake the camera, with
 * strength set by the distance to the player. It also emits a short burst of dust from one child
 * particle system and moves on to the next system for the following step.
 */
using System.Collections;
using UnityEngine;

namespace BelowTheStone.Sound
{
    public class WalkingParticleController : MonoBehaviour
    {
        [SerializeField]
        private float playSoundAfterDistance = 1.5f;

        [SerializeField]
        private SoundEffectGroup walkSound;
        [SerializeField]
        private SoundEffectPlayer soundPlayer;

        [SerializeField]
        bool screenShakeOnFootstep;

        /// <summary>
        /// Taken from the parent object, which must have a Rigidbody2D.
        /// </summary>
        Rigidbody2D rb;
        /// <summary>
        /// Child particle systems, one per foot; there must be at least one, because footID is
        /// wrapped modulo their count.
        /// </summary>
        ParticleSystem[] ps;
        float movementTimer;

        private Vector2 positionAtLastFrame;
        private Vector2 distanceFromLastFrame;

        bool walking;
        /// <summary>
        /// Index into ps of the system that gets the next burst.
        /// </summary>
        int footID;
        /// <summary>
        /// Distance walked since the last footstep, in world units.
        /// </summary>
        float totalDistance;

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        void Awake()
        {
            rb = transform.parent.GetComponent<Rigidbody2D>();
            ps = GetComponentsInChildren<ParticleSystem>();

            if (soundPlayer == null)
            {
                soundPlayer = GetComponent<SoundEffectPlayer>();
            }

            positionAtLastFrame = rb.position;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// This function is called every fixed framerate frame, if the MonoBehaviour is enabled.
        /// </summary>
        void FixedUpdate()
        {
            // Fun little hack to eliminate roundoff errors in velocity.
            // I am unhappy with it, but I don't have a better way.

            Vector2 correctedVelocity = rb.velocity;
            // A component below 0.1 in magnitude counts as zero, so a body that is only drifting
            // is not treated as walking.
            correctedVelocity.x = Mathf.Abs(correctedVelocity.x) < 0.1f ? 0 : correctedVelocity.x;
            correctedVelocity.y = Mathf.Abs(correctedVelocity.y) < 0.1f ? 0 : correctedVelocity.y;

            if (correctedVelocity.IsVectorZero() && walking)
            {
                walking = false;
                // Starting from three quarters of the threshold makes the first step after a stop
                // come sooner. With the default 1.5 the total becomes 1.125, so the next sound
                // plays after about 0.375 more units.
                totalDistance = playSoundAfterDistance * 0.75f;
            }

            if (!walking && !correctedVelocity.IsVectorZero())
            {
                walking = true;

            }

            if (walking)
            {
                // Distance builds up only when Physics2D is simulated in FixedUpdate, because only
                // then does Time.fixedDeltaTime match the step; in other modes no footsteps
                // happen. The raw velocity is used here, not the corrected one.
                if (Physics2D.simulationMode == SimulationMode2D.FixedUpdate)
                {
                    totalDistance += rb.velocity.magnitude * Time.fixedDeltaTime;
                }
            }

            // The total is reset to zero rather than having the threshold subtracted, so any
            // overshoot is dropped.
            if (totalDistance > playSoundAfterDistance)
            {

                totalDistance = 0;

                soundPlayer.PlaySoundEffect(walkSound);

                if (screenShakeOnFootstep)
                {
                    // Shake strength falls off with the distance between this object and the
                    // player.
                    float distance = Vector2.Distance(PlayerObject.Client.ObjectPosition(), transform.position);
                    CameraShake.Shake(FlootStompStrength(distance), 50.0f, 0.25f, CameraShake.ShakeInfo.Easing.easeOut);
                }

                // Random.Range with int arguments excludes the maximum, so 3 or 4 bursts are
                // emitted. footID is advanced right after this call, and the coroutine reads
                // footID at each emission after its wait, so each burst goes to whichever system
                // footID names at that moment.
                StartCoroutine(EmitFootParticles(Random.Range(3, 5)));
                footID = (footID + 1) % ps.Length;
            }
        }

        /// <summary>
        /// Strength is 4 / (d + 2)^2, capped at 0.7: d = 0 gives 1, which is capped to 0.7; d = 2
        /// gives 0.25; d = 8 gives 0.04.
        /// </summary>
        private float FlootStompStrength(float distanceToImpact)
        {
            distanceToImpact += 2f;
            distanceToImpact = distanceToImpact * distanceToImpact;
            distanceToImpact = 4f / distanceToImpact;


            return Mathf.Min(distanceToImpact, 0.7f);
        }

        void OldWalking()
        {

            var currentPosition = rb.position;


            distanceFromLastFrame = currentPosition - positionAtLastFrame;
            positionAtLastFrame = currentPosition;



            var thisMove = distanceFromLastFrame.magnitude;

            if (walking)
            {
                if (thisMove < 0.001f)
                {
                    movementTimer -= Time.deltaTime;
                    if (movementTimer <= 0)
                    {
                        walking = false;
                        StopParticles();
                    }
                }
                else
                {
                    movementTimer = 0.1f;
                }
            }

            else
            {
                if (thisMove >= 0.001f)
                {
                    movementTimer -= Time.deltaTime;
                    if (movementTimer <= 0)
                    {
                        movementTimer = 0.1f;
                        walking = true;
                        PlayParticles();
                    }
                    else
                    {
                        movementTimer = 0.1f;
                    }
                }
            }
        }

        /// <summary>
        /// Each emission waits 0.03 seconds and then emits 2 particles, so 4 bursts take about 0.12
        /// seconds and emit 8 particles.
        /// </summary>
        IEnumerator EmitFootParticles(int count)
        {
            for (int i = 0; i < count; i++)
            {
                yield return new WaitForSeconds(0.03f);
                ps[footID].Emit(2);
            }
        }

        void PlayParticles()
        {
            foreach (var particle in ps)
                particle.Play();
        }

        void StopParticles()
        {
            foreach (var particle in ps)
                particle.Stop();

        }
    }
}
