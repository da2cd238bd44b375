/*
 * Behavior-tree action that sets the creature's facing each tick. It faces the target when there
 * is one and faceTarget is set, and it faces along the mover's intended velocity whenever that
 * velocity is not zero.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    public class CreatureUpdateFacingDirection : Action
    {
        private AiTargeter targeter;
        private CharacterMover mover;
        private CreatureObject creature;
        public SharedBool faceTarget;
        public override void OnAwake()
        {
            targeter = GetComponent<AiTargeter>();
            mover = GetComponent<CharacterMover>();
            creature = GetComponent<CreatureObject>();
        }
        public override TaskStatus OnUpdate()
        {

            if (targeter.HasTarget && faceTarget.Value)
            {
                creature.FacingDirection = targeter.DistanceVector.normalized;
            }
            // Checked second, so a nonzero movement velocity overrides facing the target.
            if (!MathUtil.IsVectorZero(mover.TargetVelocity))
            {
                creature.FacingDirection = mover.TargetVelocity.normalized;
            }

            return TaskStatus.Success;
        }
    }
}
