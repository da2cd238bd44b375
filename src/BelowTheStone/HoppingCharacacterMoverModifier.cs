/*
 * Makes a mover advance in hops. Each hop starts with an upward push through the TopDownConstraint
 * and ends when the body lands or the hop time runs out, then a rest delay follows. UpdateModifier
 * runs this cycle each frame. During the rest, GetPositionModifier returns the negated target
 * vector; otherwise it defers to the base modifier.
 */
using UnityEngine;

namespace BelowTheStone
{
    [System.Serializable]
    public class HoppingCharacacterMoverModifier : CharacacterMoverModifier
    {
        [SerializeField] float hopSpeed = 2;
        [SerializeField] float hopForce = 10;
        [SerializeField] float delayBetweenHops = 0.5f;

        [SerializeField] TopDownConstraint topDownConstraint;

        float hopDelayLeft;
        float hopPercent;
        Vector2 targetVector;
        bool hopped;
        bool landed;

        public override void UpdateModifier(Vector2 targetVector)
        {
            base.UpdateModifier(targetVector);
            this.targetVector = targetVector;

            //delay between jumps
            if (hopDelayLeft > 0)
            {
                // While resting, the hop progress and landing flags are reset so the next hop
                // starts fresh.
                hopPercent = 0;
                hopDelayLeft -= Time.deltaTime;
                hopped = false;
                landed = false;
                return;
            }

            if (hopPercent == 0)
            {
                // The push is applied only when a hop begins, when progress is still 0.
                topDownConstraint.ApplyForce(hopForce);
            }

            if (!topDownConstraint.Grounded)
            {
                hopped = true;
            }

            // A landing counts only after the body has left the ground, so the grounded state at
            // takeoff isn't mistaken for a landing.
            if (hopped && topDownConstraint.Grounded)
            {
                landed = true;
            }

            // Progress advances by hopSpeed per second; with hopSpeed 2, a hop lasts at most 0.5 s
            // unless it lands sooner.
            hopPercent += Time.deltaTime * hopSpeed;

            if (hopPercent >= 1 || landed)
            {
                hopPercent = 0;
                hopDelayLeft = delayBetweenHops;
            }



        }

        public override Vector2 GetPositionModifier(float distanceToTarget)
        {
            // Returning the negated target vector during the rest is what keeps the body from
            // moving toward its target between hops.
            if (hopDelayLeft > 0)
                return -targetVector;
            return base.GetPositionModifier(distanceToTarget);
        }
    }
}
