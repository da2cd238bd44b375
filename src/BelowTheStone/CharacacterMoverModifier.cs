/*
 * Adds a wandering offset to a mover's target. Every 0.5 to 1.5 seconds it picks a new random
 * deviation in the unit square, then scales it by distance over deviationRatio. With a ratio of
 * 10, a target 5 away is shifted by half the deviation.
 */
using UnityEngine;

namespace BelowTheStone
{
    [System.Serializable]
    public class CharacacterMoverModifier
    {
        protected float deviationTimer = 1f;

        [SerializeField] protected float deviationRatio = 10f;
        protected Vector2 deviation;

        public virtual void UpdateModifier(Vector2 targetVector)
        {
            deviationTimer -= Time.deltaTime;
            if (deviationTimer <= 0f)
            {
                deviationTimer = Random.Range(0.5f, 1.5f);
                deviation = Rand.PointIn2DRange(-1f, 1f, -1f, 1f);
            }
        }

        public virtual Vector2 GetPositionModifier(float distanceToTarget)
        {
            return deviation * (distanceToTarget / deviationRatio);
        }

    }
}
