/*
 * Behavior tree action that walks the character toward a randomly chosen object the AiTargeter
 * currently sees. A case-insensitive name filter can narrow the choice, and an empty filter
 * accepts every object. OnStart builds the candidate list and sets the mover's target once.
 * OnUpdate then watches progress: it fails when there was no candidate, and it succeeds on arrival
 * or when a circle cast finds something in the way before the target.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    public class CharacterWanderObject : Action
    {
        private CharacterMover charMover;
        private AiTargeter targeter = null;
        private Rigidbody2D rb;
        
        public string objectFilter;
        public override void OnAwake()
        {
            charMover = GetComponent<CharacterMover>();
            targeter = GetComponent<AiTargeter>();
            rb = GetComponent<Rigidbody2D>();
        }

        public override void OnStart()
        {
            // The list is reused between runs, so old candidates must be cleared before it is
            // refilled.
            filteredObjects.Clear();
            foreach (GameObject o in targeter.ObjectsInView)
            {
                if (string.IsNullOrEmpty(objectFilter) || o.name.ToLower().Contains(objectFilter.ToLower()))
                {
                    filteredObjects.Add(o);
                }
            }

            if (filteredObjects.Count > 0)
            {
                GameObject target = filteredObjects[Random.Range(0, filteredObjects.Count)];
                // The target point is offset from the object's position by Rand.PointIn2DRange,
                // with bounds of -0.5 to 0.5 on each axis.
                charMover.TargetPosition = (Vector2)target.transform.position + Rand.PointIn2DRange(-.5f, .5f, -.5f, .5f);
            }
        }

        List<GameObject> filteredObjects = new List<GameObject>(8);
        
        public override TaskStatus OnUpdate()
        {
            if (filteredObjects.Count <= 0) return TaskStatus.Failure;
            
            if (charMover.ReachedTarget) return TaskStatus.Success;
            
            Vector2 delta = charMover.GetVectorDistanceToTarget();
            float distance = delta.magnitude;
            
            // Writes into the shared PhysUtil.raycastResults buffer, which the next call reads, so
            // the cast must come right before it. The cast has radius 0.5 and reaches 1 unit.
            Physics2D.CircleCast(transform.position, 0.5f, delta.normalized, PhysUtil.noTriggers, PhysUtil.raycastResults, 1f);

            var result2 = PhysUtil.FindFirstRayHitIgnoreSelf(rb);
            if (result2 && result2.distance < distance)
            {
                Debug.DrawLine(transform.position, result2.point, Color.cyan, 1f);
                charMover.Halt();
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }
    }
}
