/*
 * Behavior Designer task nodes for creature AI: conditionals that test distance, range, health,
 * random chance, block presence and raycast results, plus actions that flee from a target and
 * refresh an AiTargeter. Each conditional decides inside OnUpdate and returns Success or Failure
 * on the tick it runs. FleeFromTarget instead picks its destination once in OnStart and then
 * reports Running until it arrives, the target is far enough away, or it is blocked. The raycast
 * nodes go through PhysUtil's shared static hit buffer in a fixed order: cast, sort by distance,
 * then pick the closest hit not on the caller's own root. Hit points are written back to shared
 * variables so later tasks in the tree can read them.
 */
using System;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using Action = BehaviorDesigner.Runtime.Tasks.Action;

namespace BelowTheStone.Ai
{
    /// <summary>
    /// Succeeds while the owner is strictly closer than failDistance to the target. The Vector3
    /// positions are converted to Vector2, so z is ignored. Example: positions (0,0) and (3,4) are
    /// 5 apart, so a failDistance of 5 fails and 6 succeeds.
    /// </summary>
    [TaskCategory("Below The Stone")]
    [TaskName("Compare Object Distance")]
    public class CompareObjectDistance : Conditional
    {
        public SharedGameObject targetObject;
        public float failDistance;

        public override TaskStatus OnUpdate()
        {
            if(Vector2.Distance(targetObject.Value.transform.position, gameObject.transform.position) >= failDistance)
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Success;
        }
    }

    /// <summary>
    /// Succeeds when the level block at the shared position is not air. A null shared variable or
    /// the exact origin (0,0) counts as unset and fails before the level is queried.
    /// </summary>
    [TaskCategory("Below The Stone")]
    public class IsBlockAtPosition : Conditional
    {
        [SerializeField]
        SharedVector2 position;


        public override TaskStatus OnUpdate()
        {
            // check if its a valid vector2
            if(position == null || (position.Value.x == 0 && position.Value.y == 0))
            {
                return TaskStatus.Failure;
            }
            var blockTile = new BlockPosition(position.Value);
            var isAir = LevelSystem.LevelManager.CurrentLevel.GetBlockState(blockTile).IsAir;
            if (!isAir)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }

    /// <summary>
    /// Succeeds when the distance from the owner to the shared point lies within the inclusive band
    /// from minimumRange to maximumRange.
    /// </summary>
    public class IsPointInRange : Conditional 
    {
        [SerializeField]
        SharedVector2 position;

        [SerializeField]
        SharedFloat minimumRange;
        [SerializeField]
        SharedFloat maximumRange;

        public bool CanReachPoint()
        {
            // The point becomes a Vector3 with z of 0, so any z offset of the owner's transform
            // adds to the measured distance.
            var magnitude = (transform.position - (Vector3)position.Value).magnitude;
            return magnitude >= minimumRange.Value && magnitude <= maximumRange.Value;
        }

        public override TaskStatus OnUpdate()
        {
            

            var val = position.Value;

            if (!CanReachPoint()) { return TaskStatus.Failure; }

            return TaskStatus.Success;
        }
    }

    [TaskCategory("Below The Stone")]
    [TaskName("Random Success")]
    public class RandomSuccess : Conditional
    {
        /// <summary>
        /// Chance of success per tick. Values above 1 are capped at 1, and zero or negative values
        /// never succeed. Example: 0.25 succeeds when Random.value falls below 0.25, roughly one
        /// tick in four.
        /// </summary>
        public float percentageChance = .5f;
        public override TaskStatus OnUpdate()
        {
            if( UnityEngine.Random.value < Mathf.Min(percentageChance, 1))
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }

    [TaskCategory("Below The Stone")]
    [TaskName("Raycast Avoid Walls")]
    public class RaycastAvoidWalls : Conditional
    {
        // raycast from our owner, and if we hit something that
        // is not ourself or the ignore object, succeed to let the behavior tree make a decision

        public SharedVector2 point;
        /// <summary>
        /// A hit whose root matches this object's root is treated as clear. When this is unset, the
        /// null-conditional yields null, so any hit is reported.
        /// </summary>
        public SharedGameObject ignoreObject;

        public SharedVector2 storeRayHit;

        public override TaskStatus OnUpdate()
        {
            var toPoint = (point.Value - (Vector2)transform.position).normalized;
            // Casts 1.5 units toward the point, ignoring triggers. The sort must run before the
            // closest-hit lookup reads the shared buffer.
            PhysUtil.Raycast(transform.position, toPoint, PhysUtil.noTriggers, 1.5f);
            PhysUtil.SortRaycastsByDistance();

            var pointsHit = PhysUtil.GetClosestNonselfRayHit(transform.root);
            if (pointsHit.collider != null)
            {
                // Comparing roots excludes hits on every child collider of the ignored object as
                // well.
                if (pointsHit.transform.root != ignoreObject.Value?.transform.root)
                {
                    storeRayHit.Value = pointsHit.point;
                    return TaskStatus.Success;
                }
            }

            return TaskStatus.Failure;
        }


    }

    [TaskCategory("Below The Stone")]
    [TaskName("Raycast Hit In Movement")]
    public class RaycastHitAny : Conditional
    {
        /// <summary>
        /// Cached in OnAwake; the cast direction comes from its current velocity on every tick.
        /// </summary>
        Rigidbody2D rb;

        public SharedVector2 storeRayHit;

        public override void OnAwake()
        {
            rb = GetComponent<Rigidbody2D>();
        }

        public override TaskStatus OnUpdate()
        {
            // raycast towards the way we are travelling,
            // if we hit anything, succeed. otherwise, fail
            var towardsObject = rb.velocity.normalized;

            // Casts 1.5 units along the movement direction against non-trigger colliders only.
            PhysUtil.Raycast(transform.position, towardsObject, PhysUtil.noTriggers, 1.5f);
            PhysUtil.SortRaycastsByDistance();
            // -1 means there was no hit outside the owner's own hierarchy.
            var indexHit = PhysUtil.GetClosestNonselfRayHitIndex(transform.root);
            if (indexHit != -1)
            {
                // The point is read from the sorted shared buffer by index, so no other PhysUtil
                // raycast may run between the cast and this read.
                storeRayHit.Value = PhysUtil.raycastResults[indexHit].point;
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }

    [TaskCategory("Below The Stone")]
    [TaskName("Raycast Towards Object")]
    public class RaycastLineOfSight : Conditional
    {
        public SharedGameObject targetOfInterest;
        /// <summary>
        /// Length of the line-of-sight ray, in world units.
        /// </summary>
        public float distance = 1;

        public SharedVector2 hitPosition;

        public override TaskStatus OnUpdate()
        {

            // An unset target logs an error and fails without casting.
            if(targetOfInterest.Value == null)
            {
                Debug.LogError("no target of interest to fire raycast at");
                return TaskStatus.Failure;
            }

            Vector2 towardsObject = (targetOfInterest.Value.transform.position - transform.position).normalized;
            PhysUtil.Raycast(transform.position, towardsObject, PhysUtil.noTriggers, distance);
                Debug.DrawRay(transform.position, towardsObject * distance, Color.white);
            PhysUtil.SortRaycastsByDistance();

            var rayCasthit = PhysUtil.GetClosestNonselfRayHit(transform.root);

            // A clear ray, or a hit on the target's own transform, succeeds. The transform itself
            // is compared rather than its root, so a collider on a child of the target counts as a
            // blocker.
            if (rayCasthit.collider == null)
            {
                // nothing hit us, succeed
                return TaskStatus.Success;
            }
            else if (rayCasthit.transform == targetOfInterest.Value.transform)
            {
                // we hit our target! we can attack it.
                return TaskStatus.Success;
            }
            else
            {
                // Only a blocking hit writes hitPosition; both success paths leave the previous
                // value in place.
                hitPosition.Value = rayCasthit.point;
                return TaskStatus.Failure;
            }
        }
    }


    /// <summary>
    /// Compares the owner's CreatureObject.Health.value with integer2 using the chosen operator.
    /// Every false comparison breaks out to the trailing Failure. Example: health 3 succeeds with
    /// LessThanOrEqualTo 5 and fails with GreaterThan 5.
    /// </summary>
    [TaskDescription("Performs comparison between a CreatureObject's current health and an integer: less than, less than or equal to, equal to, not equal to, greater than or equal to, or greater than.")]
    public class CheckHealth : Conditional
    {
        CreatureObject creatureObject;

        // Different operations that can be performed in Integer more/less or equal
        public enum Operation { LessThan, LessThanOrEqualTo, EqualTo, NotEqualTo, GreaterThanOrEqualTo, GreaterThan }

        [Tooltip("The operation to perform")]
        public Operation operation;

        [Tooltip("The second integer")]
        public SharedInt integer2;

        public override void OnAwake()
        {
            // The creature is cached once here, and its health is read fresh on every tick.
            creatureObject = GetComponent<CreatureObject>();
        }

        // The conditional task is complete when OnUpdate performs the comparison operation and returns true or false
        public override TaskStatus OnUpdate()
        {
            // The comparison can be performed using a switch statement
            switch (operation) {
                case Operation.LessThan:
                    if (creatureObject.Health.value < integer2.Value)
                        return TaskStatus.Success;
                    break;
                case Operation.LessThanOrEqualTo:
                    if (creatureObject.Health.value <= integer2.Value)
                        return TaskStatus.Success;
                    break;
                case Operation.EqualTo:
                    if (creatureObject.Health.value == integer2.Value)
                        return TaskStatus.Success;
                    break;
                case Operation.NotEqualTo:
                    if (creatureObject.Health.value != integer2.Value)
                        return TaskStatus.Success;
                    break;
                case Operation.GreaterThanOrEqualTo:
                    if (creatureObject.Health.value >= integer2.Value)
                        return TaskStatus.Success;
                    break;
                case Operation.GreaterThan:
                    if (creatureObject.Health.value > integer2.Value)
                        return TaskStatus.Success;
                    break;
                default:
                    // Reached only by an enum value outside the six named cases.
                    return TaskStatus.Failure;
            }
            return TaskStatus.Failure;
        }

        // Reset the public variables
        public override void OnReset()
        {
            operation = Operation.LessThan;
            // Writes into the existing SharedInt, so integer2 must already be assigned when reset
            // runs.
            integer2.Value = 0;
        }
    }


    /// <summary>
    /// Moves the owner away from target through its CharacterMover. OnStart picks one destination;
    /// OnUpdate then reports Running until that destination is reached, the target has gone beyond
    /// fleeMaxDistance, or an obstacle lies within one unit ahead.
    /// </summary>
    public class FleeFromTarget : Action
    {
        CharacterMover charMover;
        Rigidbody2D rb;

        AiTargeter targeter;

        public SharedFloat moveSpeed = 0;
        public SharedGameObject target;

        public SharedFloat fleeDistanceMin;
        public SharedFloat fleeDistanceMax;
        /// <summary>
        /// The value -1 disables the stop-when-target-is-far check in OnUpdate.
        /// </summary>
        public SharedFloat fleeMaxDistance = -1;

        /// <summary>
        /// A wall hit at or closer than this distance makes OnStart drop the straight flee and step
        /// in a random direction instead.
        /// </summary>
        public SharedFloat wallTestDistance = 2;

        [SerializeField]
        Vector2 fleeDestination;

        

        public override void OnAwake()
        {
            if(charMover == null)
            {
                // The mover is fetched only when none is already assigned.
                charMover = gameObject.GetComponent<CharacterMover>();
            }
            rb = GetComponent<Rigidbody2D>();

            targeter = GetComponent<AiTargeter>();
        }


        public override void OnStart()
        {
            // The speed is reapplied each time the task starts.
            charMover.MoveSpeed = moveSpeed.Value;

            var towardsObject = (Vector2)(transform.position - target.Value.transform.position).normalized;
            // Example: owner at (0,0), target at (3,0) and a flee range of 4 to 8 drawing 6 give
            // direction (-1,0) and destination (-6,0).
            fleeDestination = (Vector2)transform.position + (towardsObject * UnityEngine.Random.Range(fleeDistanceMin.Value, fleeDistanceMax.Value));

            // we raycast from us to our flee point. if we would hit something, we shorten the flee distance.
            // we want to switch to moving perpendicular to the mob if we hit something also, but
            // this is not in scope for Game Jam 10/2023 due to lack of time
            var vectorToDestination = fleeDestination - (Vector2)transform.position;
            var raycastAhead = PhysUtil.RaycastIgnoreSelf(transform.position, vectorToDestination.normalized, rb);
            // Continuing the example with wallTestDistance 2: a wall hit 4 units out pulls the
            // destination to (-3,0), one unit short of the hit. A hit 6 or more units out leaves
            // (-6,0) as it is.
            if (raycastAhead && raycastAhead.distance < vectorToDestination.magnitude && raycastAhead.distance > wallTestDistance.Value)
            {
                fleeDestination = (Vector2)transform.position + (towardsObject * (raycastAhead.distance - 1));

            }
            else if(raycastAhead && raycastAhead.distance <= wallTestDistance.Value)
            {
                // walk in a random direction, just far enough to avoid the obstruction.
                fleeDestination = (Vector2)transform.position + GameUtil.RandomDir * UnityEngine.Random.Range(2, 5);
            }

            // The move is issued once per start. In the random branch, Random.Range(2, 5) takes
            // integers, so the step length is 2, 3 or 4 units.
            charMover.MoveToLocation(fleeDestination, true, true);

        }

        public override TaskStatus OnUpdate()
        {
            // enemy has walked too far away, we don't want to walk back after them!
            if (fleeMaxDistance.Value != -1 && targeter.HasTarget && targeter.DistanceToTarget > fleeMaxDistance.Value)
            {
                // This check applies only when the limit is not -1 and the targeter currently has
                // a target.
                return TaskStatus.Success;
            }

            // task is complete if we've reached our target
            if (charMover.ReachedTarget)
            {
                return TaskStatus.Success;
            }

            // the distance we have to move to the location we chose, passed target, the
            // returned value is the distance between our position and the target position
            var distanceToMove = charMover.GetVectorDistanceToTarget();

            // t is the remaining distance to the flee destination.
            var t = distanceToMove.magnitude;
            // check if we have unexpectedly hit something on the way to our flee destination
            // for example when walking towards a vine wall
            var raycastAhead = PhysUtil.RaycastIgnoreSelf(transform.position, distanceToMove.normalized, rb);
            // A hit closer than one unit that also lies before the destination ends the flee
            // early. The mover is halted before Success is returned.
            if (raycastAhead && raycastAhead.distance < t && raycastAhead.distance < 1)
            {
                charMover.Halt();
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }



    }

    /// <summary>
    /// Succeeds when the AiTargeter has a current target whose distance lies in the inclusive band
    /// from minimumRange to maxRange.
    /// </summary>
    public class IsTargetInRange : Conditional
    {
        AiTargeter targeter;
        public SharedFloat minimumRange;
        public SharedFloat maxRange;

        public bool CanReachTarget()
        {
            var magnitude = targeter.DistanceToTarget;
            return magnitude >= minimumRange.Value && magnitude <= maxRange.Value;
        }

        public override void OnAwake()
        {
            targeter = GetComponent<AiTargeter>();
        }

        public override TaskStatus OnUpdate()
        {
            // Checked first, so the distance is only read when a target exists.
            if (targeter.CurrentTarget == null) {return TaskStatus.Failure;}
            if (!CanReachTarget()) { return TaskStatus.Failure; }
            return TaskStatus.Success;
        }
    }


    /// <summary>
    /// Succeeds when the target is within range and the side-offset rays cast against
    /// blockViewLayer hit nothing nearer than the target.
    /// </summary>
    public class IsTargetInSight : Conditional
    {
        public LayerMask blockViewLayer;
        public SharedGameObject target;

        public SharedFloat range;
        public override TaskStatus OnUpdate()
        {
            // A null shared variable or an empty value fails.
            if(target == null || target.Value == null)
            {
                return TaskStatus.Failure;
            }
            var diff = target.Value.transform.position - transform.position;
            var distanceToTarget = diff.magnitude;
            // check if in range at all
            if (distanceToTarget > range.Value)
            {
                return TaskStatus.Failure;
            }

            diff.Normalize();

            // The rays start 0.1 units to either side along the vector ForwardToRightVector
            // returns for the direction, so an obstruction touching either edge of the sight line
            // can block it.
            Vector3 rightVector = GameUtil.ForwardToRightVector(diff);

            // raycast
            var raycastHit = Physics2D.Raycast(transform.position + rightVector * .1f, diff, range.Value, blockViewLayer);

            if(raycastHit.collider == null)
            {
                // The second ray is cast only when the first hits nothing. A first hit lying past
                // the target therefore decides the result on its own, and the task succeeds.
                raycastHit = Physics2D.Raycast(transform.position - rightVector * .1f, diff, range.Value, blockViewLayer);
            }

            // Hits at or beyond the target's distance do not block sight.
            if (raycastHit.collider && raycastHit.distance < distanceToTarget)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }

    /// <summary>
    /// Refreshes the owner's AiTargeter on every tick and always succeeds, so it can sit in a
    /// sequence ahead of nodes that read the targeter.
    /// </summary>
    public class UpdateTargeter : Action
    {
        AiTargeter targeter;

        public SharedVector2 FacingDirection;

        public override void OnAwake()
        {
            targeter = GetComponent<AiTargeter>();
        }

        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            targeter.UpdateTargeting();
            return TaskStatus.Success;
        }
    }
}
