/*
 * Drives the TopDownConstraint on hits and on death, listening to the DamageReciever on the
 * hierarchy root. A hit applies a fixed force of 2, but only while the constraint is enabled.
 * Death enables a disabled constraint and applies the same force once.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class CharacterDamageMovement : MonoBehaviour
    {
        TopDownConstraint topdown;

        private void Awake()
        {
            topdown = GetComponent<TopDownConstraint>();
            var damageRec = transform.root.GetComponent<DamageReciever>();
            if (damageRec)
            {
                damageRec.OnAfterDamageHit += OnCharacterHit;
                damageRec.OnDeath += OnCharacterDeath;
            }
            
        }

        void OnCharacterHit(float pushForce)
        {
            if (topdown.enabled)
            {
                topdown.ApplyForce(2f);
            }
        }

        void OnCharacterDeath()
        {
            if (!topdown.enabled)
            {
                topdown.enabled = true;
                topdown.ApplyForce(2f);
            }
        }
    }
}
