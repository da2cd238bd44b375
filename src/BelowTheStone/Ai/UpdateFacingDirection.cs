/*
 * Behavior Designer action that turns the creature to face along its CharacterMover's target
 * velocity and returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    public class UpdateFacingDirection : BehaviorDesigner.Runtime.Tasks.Action
    {
        private CreatureObject creatureObject;
        private CharacterMover mover;

        public override void OnAwake()
        {
            creatureObject = gameObject.GetComponent<CreatureObject>();
            mover = gameObject.GetComponent<CharacterMover>();
        }

        public override TaskStatus OnUpdate()
        {
            // A zero velocity leaves the facing unchanged, so the creature keeps its last
            // direction while standing still and no zero vector gets normalized.
            if (!MathUtil.IsVectorZero(mover.TargetVelocity))
            {
                creatureObject.FacingDirection = mover.TargetVelocity.normalized;
            }
            return TaskStatus.Success;
        }
    }
}
