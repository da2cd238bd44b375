/*
 * Behavior tree action that sends the character to a random point within maxWanderDistance,
 * optionally using pathfinding. It succeeds once the character arrives or once a nearby obstacle
 * blocks the direct line to the target.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    public class CharacterWanderRandom : Action
    {
        public SharedFloat moveSpeed = 1;
        public SharedFloat maxWanderDistance = 3;
        public SharedBool usePathfinding = true;
        
        private CharacterMover charMover;
        private Rigidbody2D rb;
        
        public override void OnAwake()
        {
            charMover = GetComponent<CharacterMover>();
            rb = GetComponent<Rigidbody2D>();
        }

        public override void OnStart()
        {
            charMover.MoveToRandomLocation(1, maxWanderDistance.Value, usePathfinding.Value);
            charMover.MoveSpeed = moveSpeed.Value;
        }

        public override TaskStatus OnUpdate()
        {
            if (charMover.ReachedTarget) return TaskStatus.Success;
            
            Vector2 delta = charMover.GetVectorDistanceToTarget();
            float distance = delta.magnitude;
            RaycastHit2D riResult = PhysUtil.RaycastIgnoreSelf(transform.position, delta.normalized, rb);
            // Stops only for a hit that is both nearer than the target and under 1 unit away. With
            // the target 3 units off, a hit at 0.8 halts the character and a hit at 1.5 keeps it
            // running.
            if (riResult && riResult.distance<distance && riResult.distance<1f)
            {
                charMover.Halt();
                return TaskStatus.Success;
            }
            
            return TaskStatus.Running;
        }
    }
}
