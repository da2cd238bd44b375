/*
 * Counts countdownTime down each frame and invokes onTimerEndEvent when it reaches zero, then
 * repeats, destroys its GameObject or disables itself according to afterTriggerAction.
 */
using UnityEngine;

namespace BelowTheStone
{

    
    /// <summary>
    /// This provides a countdown for a broad event type that cannot be
    /// specificailly defined.
    /// </summary>
    public class TimerTrigger : MonoBehaviour
    {
        public enum AfterTriggerAction
        {
            None,
            Repeat,
            Destroy
        }
        
        public float countdownTime;
        public AfterTriggerAction afterTriggerAction;
        
        public UnityEngine.Events.UnityEvent onTimerEndEvent;

        private float resetTime;
        
        void Awake()
        {
            // Captures the inspector value before any countdown, so Repeat restarts from the
            // original time.
            resetTime = countdownTime;
        }
        
        void Update()
        {
            countdownTime -= Time.deltaTime;

            // Fires on the first frame at or below zero; on repeat the overshoot is dropped and
            // the full time restored.
            if (countdownTime <= 0.0f)
            {
                onTimerEndEvent.Invoke();
                
                if (afterTriggerAction == AfterTriggerAction.Repeat)
                {
                    countdownTime = resetTime;
                }
                else if (afterTriggerAction == AfterTriggerAction.Destroy)
                {
                    Destroy(this.gameObject);
                }
                else
                {
                    // With None the countdown stays at or below zero, so re-enabling the component
                    // fires the event again on the next frame.
                    enabled = false;
                }
            }
        }
    }
    
}
