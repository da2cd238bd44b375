/*
 * Drives a gate that can lead from the kingdom to the cave or from the tutorial to the kingdom.
 * FixedUpdate decides each physics step whether the gate should be open, then plays a sound and
 * restarts the animation timer when the state changes. Update turns that timer into a sprite
 * frame. When a player touches the leave trigger, a coroutine fades the screen out and then either
 * generates the cave or shows a loading screen whose callback grants the tutorial reward and loads
 * the kingdom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    public class GoToCave : MonoBehaviour
    {
        /// <summary>
        /// Selects the rule for opening the gate and where the embark coroutine sends the player.
        /// </summary>
        public enum Type
        {
            goToCave,
            tutorialToKingdom
        }
        
        [SerializeField]
        private LevelSystem.CaveLayer caveLayer1;
        
        public SoundEffectPlayer gateSoundPlayer;
        
        public AudioClip gateOpenClip;
        public AudioClip gateCloseClip;

        public Collider2D gateCollider;
        
        public Collider2D gateOpenTrigger;
        public Collider2D leaveKingdomTrigger;
        
        public Sprite[] gateFrames;
        public SpriteRenderer gateRenderer;
        
        private bool gateOpen = false;
        /// <summary>
        /// Set once and never cleared here, so a second trigger entry cannot start another embark.
        /// </summary>
        private bool embarking = false;

        public Type type;

        private bool gateShouldOpen;

        /// <summary>
        /// Shared by FixedUpdate, which restarts it, and Update, which ticks it and reads it for
        /// the frame.
        /// </summary>
        InlineTimer gateAnim = new InlineTimer();

        private void Start()
        {
        }
        
        private void OnTriggerEnter2D(Collider2D collider)
        {
            PlayerObject player = collider.GetRootObject().GetComponent<PlayerObject>();
            
            // Starts only when the entering collider touches leaveKingdomTrigger and belongs to a
            // player.
            if (collider.IsTouching(leaveKingdomTrigger))
            {
                if (player != null && !embarking)
                {
                    embarking = true;
                    MasterUI.OnLeaveForTheCave();
                    StartCoroutine(EmbarkToCave());
                }
            }
        }

        private void FixedUpdate()
        {
            // GetContacts fills this list with every collider touching the open trigger; a fresh
            // list is made each step.
            List<Collider2D> touchingCols = new List<Collider2D>(10);
            gateOpenTrigger.GetContacts(touchingCols);

            // The gate opens only while a player is in contact and at least one mission has been
            // assigned; otherwise it stays shut.
            if (type == Type.goToCave)
            {
                // Close gate initially.
                gateShouldOpen = false;

                // iterate over all touching collider and check for players.
                foreach (var col in touchingCols)
                {
                    if (col.GetRootObject().GetComponent<PlayerObject>() != null && Game.SessionData.TotalMissionsAssigned > 0)
                    {
                        // if player is spotted, spot must be open.
                        gateShouldOpen = true;
                    }
                }
            }

            if (type == Type.tutorialToKingdom)
            {
                // Ignores contacts and opens once no tutorials are active.
                gateShouldOpen = Tutorial.ActiveTutorials() <= 0;
            }
            
            
            // the gate has changed state.
            if (gateOpen != gateShouldOpen)
            {
                // play sound effects once at the time the state changes.
                AudioClip clip = gateShouldOpen ? gateOpenClip : gateCloseClip;
                var audio = gateSoundPlayer.PlayAudioClip(clip, volume: 1.0f, pitch: 1.0f);
                // Overrides the pitch passed to PlayAudioClip with a value from 0.8 to 1.0.
                audio.pitch = Random.Range(0.8f, 1.0f);
                if (clip == gateCloseClip)
                {
                    // The close clip starts 2.4 seconds in instead of at its beginning.
                    audio.time = 2.4f;
                }
                
                // animate gate moving.
                gateAnim.Restart(0.8f);
            }

            gateOpen = gateShouldOpen;

            // Removes the blocking collider while the gate is open.
            gateCollider.enabled = !gateOpen;

        }
        
        private void Update()
        {
            gateAnim.Update();

            int frame;
            if (gateOpen)
            {
                // Opening runs forward: with 4 frames and the timer halfway, frame = floor(0.5 ×
                // 4) = 2; once the timer stops, the last frame is held.
                frame = Mathf.FloorToInt(gateAnim.NormalizedTime * gateFrames.Length);

                if (!gateAnim.Running)
                {
                    frame =  gateFrames.Length - 1;
                }
            }
            else
            {
                // Closing runs the same frames backward: 4 frames at 0.25 gives 3 − 1 = 2; once
                // the timer stops, frame 0 is held.
                frame = (gateFrames.Length - 1) - Mathf.FloorToInt(gateAnim.NormalizedTime * gateFrames.Length);

                if (!gateAnim.Running)
                {
                    frame = 0;
                }
            }

            // A normalized time of exactly 1 gives an index equal to the length, so it is pulled
            // back to the last frame.
            if (frame == gateFrames.Length)
            {
                frame--;
            }

            gateRenderer.sprite = gateFrames[frame];
        }

        private IEnumerator EmbarkToCave()
        {
            
            const float fadeDuration = 2.0f;
            // Over 2 seconds the fade follows the timer's normalized time, one step per rendered
            // frame.
            InlineTimer timer = new InlineTimer(fadeDuration);
            
            timer.Start();
            while (timer.Running)
            {
                timer.Update();
                
                BelowTheStoneMainLogic.SetScreenFadeOut(timer.NormalizedTime);
                
                yield return null;
            }

            if (type == Type.goToCave)
            {
                // Only the cave path notifies KingdomManager before generation.
                Singleton<KingdomManager>.Current.LeaveKingdomToCave();
            }
            
            // The loop can end before the fade reaches its last value, so the screen is set fully
            // faded here.
            BelowTheStoneMainLogic.SetScreenFadeOut(1.0f);

            string loadingMessage = "Generating cave...";

            if (type == Type.tutorialToKingdom)
            {
                loadingMessage = "Returning to Kingdom...";
            }

            // The cave path hands over to cave generation; the other path shows a loading screen
            // and continues in OnLoadingScreenShown.
            if (type == Type.goToCave)
            {
                Game.GenerateAndGoToCave(caveLayer1);
            }
            else
            {
                LoadingScreen.Show(loadingMessage, OnLoadingScreenShown);
            }
            
        }

        private void OnLoadingScreenShown()
        {
            if (type == Type.goToCave)
            {
                BelowTheStoneMainLogic.LoadGameState(GameState.Type.cave);
            }
            else if (type == Type.tutorialToKingdom)
            {
                // The gold and the finished-tutorial flag are set before the profile save, so both
                // are written, and the kingdom state loads only after that.
                GameUtil.AddBankGold(100);

                Game.SessionData.SetTutorialFinished();

                ProfileManager.SaveActiveProfile();
                
                
                BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
            }
        }
    }

}
