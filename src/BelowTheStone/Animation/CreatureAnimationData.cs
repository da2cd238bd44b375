/*
 * Feeds a creature's live state into the logic entries of a SpriteAnimationController every frame.
 * Awake sorts the controller's spriteLogic entries by type into four lists, once. Update then
 * writes facing, target velocity, attack use, stun and death into every entry of the matching
 * type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Animation
{
    public class CreatureAnimationData : MonoBehaviour
    {
        private SpriteAnimationController anim;

        private List<WalkingAnimationLogic> walkLogic;
        private List<AttackAnimationLogic> attackLogic;
        private List<StunAnimationLogic> stunLogic;

        private List<DeathAnimationLogic> deathLogic;

        /// <summary>
        /// Both references must be assigned, because Update reads them every frame without a check.
        /// </summary>
        public CreatureObject creature;
        public CharacterMover mover;

        void Awake()
        {
            // Requires a SpriteAnimationController on the same object whose spriteLogic is already
            // filled when this Awake runs; entries added later are not fed.
            anim = GetComponent<SpriteAnimationController>();
            walkLogic = new List<WalkingAnimationLogic>();
            attackLogic = new List<AttackAnimationLogic>();
            stunLogic = new List<StunAnimationLogic>();
            deathLogic = new List<DeathAnimationLogic>();

            // Entries of any other type are skipped and get nothing from here.
            anim.spriteLogic.ForEach(logic =>
            {
                if (logic is WalkingAnimationLogic walkingAnimationLogic)
                {
                    walkLogic.Add(walkingAnimationLogic);
                }
                else if (logic is AttackAnimationLogic attackAnimationLogic)
                {
                    attackLogic.Add(attackAnimationLogic);
                }
                else if (logic is StunAnimationLogic stunAnimationLogic)
                {
                    stunLogic.Add(stunAnimationLogic);
                }
                else if (logic is DeathAnimationLogic deathAnimationLogic)
                {
                    deathLogic.Add(deathAnimationLogic);
                }
            });
        }

        void Update()
        {
            anim.orientationLogic.facingDirection = creature.FacingDirection;

            for (int i = 0; i < walkLogic.Count; i++)
            {
                walkLogic[i].movementDirection = mover.TargetVelocity;
            }

            for (int i = 0; i < attackLogic.Count; i++)
            {
                // The i-th attack entry, in spriteLogic order, follows attack slot i, so
                // reordering the list changes which attack drives which entry.
                attackLogic[i].attack = creature.IsUsingAttack(i);
            }

            for (int i = 0; i < stunLogic.Count; i++)
            {
                stunLogic[i].stun = creature.Stunned;
            }

            for (int i = 0; i < deathLogic.Count; i++)
            {
                // Set from IsAlive every frame, so the flag clears again if IsAlive becomes true.
                deathLogic[i].death = !creature.IsAlive;

            }
        }
    }
}
