/*
 * Tracks one effect instance on a creature: its type, its own logic object, remaining time, level
 * and an optional visual object. EffectHandler constructs it, calls OnEffectAdded, then calls
 * Update every frame and drops it once Active is false. Each instance creates its own logic from
 * the type, so per-effect state such as timers is not shared between creatures.
 */
using BelowTheStone.Databases;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    public class AppliedEffect
    {
        private EffectType effectType;
        private EffectType.Logic effectLogic;
        private GameObject effectVisualObject;

        private bool active = false;
        private float effectTimer = 1;
        private float totalTimeRunning = 0;
        private int effectLevel = 1;

        private bool remoteControlled = false;

        private EffectHandler objectEffectAppliedTo;

        public EffectType EffectType => effectType;

        public int EffectLevel { get => effectLevel; set => effectLevel = value; }

        public float EffectTimer { get => effectTimer; set => effectTimer = value; }
        public float TotalTimeRunning => totalTimeRunning;

        public bool RemoteControlled => remoteControlled;

        public EffectHandler ObjectEffectAppliedTo => objectEffectAppliedTo;

        public bool Active => active;


        public bool EffectTimerEnded => effectTimer <= 0;

        public AppliedEffect(EffectType effectType)
        {
            this.effectType = effectType;
            this.effectTimer = effectType.DefaultDuration;
            this.effectLogic = effectType.CreateEffectLogic();
        }

        public AppliedEffect(EffectType effectType, float duration)
        {
            this.effectType = effectType;
            this.effectTimer = duration;
            this.effectLogic = effectType.CreateEffectLogic();
        }

        /// <summary>
        /// Must run before Update so that the handler is set. It activates the effect, lets the
        /// logic start, then spawns the visual under the handler's transform.
        /// </summary>
        public void OnEffectAdded(EffectHandler effectAddedTo)
        {
            objectEffectAppliedTo = effectAddedTo;
            active = true;
            effectLogic.OnEffectAdded(this, objectEffectAppliedTo);
            AttachVisualPrefab();
        }

        public void OnEffectRemoved()
        {
            active = false;
            effectLogic.OnEffectRemoved(this, objectEffectAppliedTo);
            DetachVisualPrefab();
        }

        /// <summary>
        /// Does nothing while the game is paused. Locally driven effects count down by frame time;
        /// on the frame the timer reaches zero, the logic's update is skipped and OnEffectRemoved
        /// runs instead. Example: with 0.01 s left and a 0.016 s frame, the timer goes to -0.006
        /// and the effect is removed that frame. Remote-controlled effects neither count down nor
        /// remove themselves here.
        /// </summary>
        public void Update()
        {
            if (Game.Paused)
            {
                return;
            }

            if (!remoteControlled)
            {
                if (active)
                {
                    effectTimer -= Time.deltaTime;
                    active = effectTimer > 0;
                }
            }

            if (active)
            {
                totalTimeRunning += Time.deltaTime;
                effectLogic.OnUpdateEffect(this, objectEffectAppliedTo);
            }
            else if (!remoteControlled)
            {
                OnEffectRemoved();
            }
        }

        private void AttachVisualPrefab()
        {
            if (effectType.VisualPrefab != null)
            {
                // Spawned at the handler's position with identity rotation and parented to it, so
                // it follows the creature.
                effectVisualObject = GameObject.Instantiate(effectType.VisualPrefab, objectEffectAppliedTo.transform.position, Quaternion.identity, objectEffectAppliedTo.transform);
            }
        }

        private void DetachVisualPrefab()
        {
            // Clearing the reference keeps a repeated removal from destroying the object twice.
            if (effectVisualObject != null)
            {
                GameObject.Destroy(effectVisualObject);
                effectVisualObject = null;
            }
        }
    }
}
