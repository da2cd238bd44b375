/*
 * Runs an escape pod through a fixed series of states. Land shows the pod and plays the landing
 * animation, and the animator calls OnPodLanded, which enables the collider. Touching the pod then
 * makes the player hop in, provided a mission is finished, and this starts a three-second
 * countdown. Escape then plays the leave animation and notifies the cave scene manager, and a
 * later animation event shows the end screen. podState and playerRef are shared between Update,
 * the collision handler and the animation-event methods, and the static flag exposes the boarded
 * phase to other code.
 */
using System;
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;

namespace BelowTheStone
{
    public class EscapePod : MonoBehaviour
    {
        [Serializable]
        public struct PodLevel
        {
            /// <summary>
            /// SetLevel copies this texture into baseTexture.
            /// </summary>
            public Texture texture;
        }
        
        public SpriteRenderer drillSpriteRendererTop;
        public Animator animator;
        public Transform playerPodAnchor;
        public Transform podCollider;
        public AudioClip soundLeave;
        public AudioClip soundArrive;
        public AudioClip soundEngineBooster;
        public AudioClip soundPodLands;
        
        public DescentEndScreen endScreen;
        public AudioSource escapeEarthquakeSource;
        public Transform pod;
        public TextMeshPro escapeText;
        public AnimationCurve jumpCurve;
        public Texture baseTexture;

        /// <summary>
        /// Indexed directly by level number, and Start uses index 1, so at least two entries are
        /// needed.
        /// </summary>
        public PodLevel[] podLevels;
        
        const float soundsVolume = 0.8f;
        
        /// <summary>
        /// StartEscapeSequence starts this countdown, and Update calls Escape when the timer's
        /// Update returns true.
        /// </summary>
        private InlineTimer escapeTimer = new InlineTimer();
        
        private PlayerObject playerRef;
        
        private enum State
        {
            hidden,
            landing,
            landed,
            jumping,
            escaping
        }
        
        /// <summary>
        /// Moves hidden → landing → landed → jumping → escaping, and only through Land,
        /// OnPodLanded, OnCollisionEnter2D, StartEscapeSequence and Escape.
        /// </summary>
        private State podState = State.hidden;
        
        //These are used to make the player jump into the escape pod when the landing is done
        private float jumpTimer;
        private Vector3 startJumpPos;

        private bool escaping => podState == State.escaping;

        /// <summary>
        /// Static fields persist across scene loads in Unity, so Start resets this flag for each
        /// new pod.
        /// </summary>
        private static bool isEscapeSequence;
        public static bool IsEscapeSequence => isEscapeSequence;

        void Start()
        {
            Game.SessionData.survivedCave = true;
            pod.gameObject.SetActive(false);
            SetLevel(1);
            
            isEscapeSequence = false;
        }

        void Update()
        {
            if (podState == State.jumping)
            {
                // Advances at 2 per second, so the hop lasts 0.5 s. At 0.5 the player sits halfway
                // between the start and the anchor, raised by jumpCurve(0.5).
                jumpTimer += Time.deltaTime * 2f;
                if (jumpTimer >= 1f)
                {
                    SoundPlayer.PlaySoundEffectAtPoint(SoundPlayer.SoundBank.itemSlotDrop, transform.position);
                    StartEscapeSequence();
                    // Skips the positioning this frame because StartEscapeSequence has already
                    // parented the player at the anchor.
                    return;
                }

                float heightOffset = jumpCurve.Evaluate(jumpTimer);

                var newPos = Vector3.Lerp(startJumpPos, playerPodAnchor.position, jumpTimer);
                newPos.y += heightOffset;
                playerRef.transform.position = newPos;
            }
            else
            {
                // Runs in every state except jumping, but the timer only counts once
                // StartEscapeSequence has restarted it.
                if (escapeTimer.Update())
                {
                    escapeText.text = "HOLD ONTO YOUR HAIRS!!!";
                    Escape();
                }

                if (escaping)
                {
                    // Rounds to two decimals, so 1.234 seconds left shows "ESCAPING - 1.23".
                    string timestampString = Math.Round(escapeTimer.TimeRemaining, 2).ToString("F2");
                    escapeText.text = "ESCAPING - " + timestampString;
                    // Holds the parented player at the anchor's origin on every frame of the
                    // escape.
                    playerRef.transform.localPosition = Vector3.zero;
                }
            }
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // Contacts are ignored before OnPodLanded and after boarding, so the success counter
            // below rises once per boarding.
            if (podState != State.landed) return;
            
            var player = collision.transform.GetComponent<PlayerObject>();

            if (player && !escaping && Game.SessionData.AnyMissionsFinished)
            {
                Game.SessionData.survivedCave = true;
                Game.SessionData.TotalSuccessfulEmbarks += 1;
                
                SetPodState(State.jumping);
                playerRef = player;
                startJumpPos = player.transform.position;
                
                //Make the camera look at the ship
                Camera.main.GetComponent<CameraController>().followTransform = transform;
                
                // The player stays invulnerable for the rest of the sequence.
                playerRef.CreatureLogic.invulnerable = true;
            }
        }
        
        void SetPodState(State newState)
        {
            podState = newState;
        }

        void SetLevel(int level)
        {
            // Overwrites baseTexture in place; Graphics.CopyTexture needs matching size and
            // format.
            Graphics.CopyTexture(podLevels[level].texture, baseTexture);
        }
        
        void Escape()
        {
            Camera.main.GetComponent<CameraController>().enabled = false; //turn off the camera controller
            SoundPlayer.PlaySound(soundLeave, SoundPlayer.ChannelType.effect, soundsVolume);
            
            animator.Play("escape");
            SetPodState(State.escaping);
            
            Singleton<CaveSceneManager>.Current.OnEscapedCave();
        }

        //called by animation event
        public void OnBoosterLanding()
        {
            escapeEarthquakeSource.PlayOneShot(soundEngineBooster, soundsVolume);
        }

        //this is called by an animation event after the pod has launched away
        public void OnEscapePodLeft()
        {
            escapeText.gameObject.SetActive(false);
            
            endScreen.Show();
        }
        
        private void StartEscapeSequence()
        {
            SetPodState(State.escaping);
            
            // Parenting lets the player move with the pod's escape animation.
            playerRef.transform.parent = playerPodAnchor;
            playerRef.transform.localPosition = Vector3.zero;
            
            drillSpriteRendererTop.sortingOrder = -1;
            
            //Show the count down timer
            escapeText.enabled = true;
            escapeTimer.Restart(3f);
            
            escapeEarthquakeSource.volume = soundsVolume;
            escapeEarthquakeSource.Play();
            
            var playerHoldingItem = playerRef.GetComponent<ItemEquipper>().EquippedItem;
            if (playerHoldingItem)
            {
                // Hides the equipped item while the player sits in the pod.
                playerHoldingItem.gameObject.SetActive(false);
            }
            
            CameraShake.Shake(0.1f, 25f, 5f, CameraShake.ShakeInfo.Easing.easeOut);
            
            isEscapeSequence = true;
        }

        //this is called by escape pod's animator
        public void OnPodLanded()
        {
            CameraShake.Shake(0.1f, 25f, 1f, CameraShake.ShakeInfo.Easing.easeOut);
            SetPodState(State.landed);

            escapeEarthquakeSource.PlayOneShot(soundPodLands, soundsVolume);
            
            //Turn the collider on
            podCollider.gameObject.SetActive(true);
        }

        /// <summary>
        /// Entry point from outside; OnPodLanded is expected to follow from the landing animation.
        /// </summary>
        public void Land()
        {
            SoundPlayer.PlaySound(soundArrive, SoundPlayer.ChannelType.effect, soundsVolume);
            pod.gameObject.SetActive(true);
            animator.Play("land");
            SetPodState(State.landing);
        }
    }
}
