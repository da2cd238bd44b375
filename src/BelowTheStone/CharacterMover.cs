/*
 * Steers a character toward a target point by setting VelocityMover's TargetVelocity each physics
 * step. Callers choose a fixed location, a random one or a followed Transform. With pathfinding,
 * PathfindingManager supplies an AiPath that the mover walks node by node, re-pathing to a
 * followed target every updatePathInterval seconds. FixedUpdate checks arrival against
 * stopDistance, advances path steps, adds the optional modifier offset and can bend the heading
 * around obstacles with ray or circle casts; it ends every path by calling the base update. Halt
 * stops motion and clears the targets and any followed Transform.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class CharacterMover : VelocityMover
    {
        [SerializeField] private float walkSpeed = 4f;

        /// <summary>
        /// Arrival radius used both for the final target and for each path node.
        /// </summary>
        [SerializeField] private float stopDistance = 1f;

        [SerializeField] private Vector2 targetPosition;
        [SerializeField] private bool pauseTracking;

        /// <summary>
        /// SerializeReference lets the inspector hold a subclass of CharacacterMoverModifier here;
        /// it is consulted only when the current move asked for the modifier.
        /// </summary>
        [SerializeField][SerializeReference] private CharacacterMoverModifier modifier;
        private bool reachedTarget;

        private AiPath aiPath;
        /// <summary>
        /// Index of the path node being walked; it is set to -1 before the first MakeNextStep so
        /// that walking starts at node 0.
        /// </summary>
        private int pathNodeStep;
        public float updatePathInterval = 1f;

        private float updatePathTimer;

        private Transform followTarget;

        bool usingPathfinding;
        bool reachedPathStep;


        /// <summary>
        /// Immediate steering goal: the current path node when pathfinding, otherwise the same
        /// point as targetPosition.
        /// </summary>
        [SerializeField] private Vector2 stepTargetPosition;

        private bool useModifier;

        public Vector2 TargetPosition
        {
            get => targetPosition;
            // Setting the position starts a new move in the current pathfinding mode and drops any
            // followed Transform.
            set => MoveToLocation(value, usingPathfinding, true);
        }

        public float MoveSpeed {
            get => walkSpeed;
            set {walkSpeed = value;}
        }
        public float StopDistance
        {
            get => stopDistance;
            set { stopDistance = value; }
        }

        public bool ReachedTarget => reachedTarget;
        public bool PauseTracking {
            get => pauseTracking;
            set {pauseTracking = value;}
        }

        /// <summary>
        /// Offset to the current step target, not the final one; DistanceToTarget below measures to
        /// the final target.
        /// </summary>
        public Vector2 GetVectorDistanceToTarget()
        {
            return (stepTargetPosition - (Vector2)transform.position);
        }

        public float DistanceToTarget => (targetPosition - (Vector2)transform.position).magnitude;

        [SerializeField] bool avoidObstacles;
        public bool AvoidObstacles
        {
            get { return avoidObstacles; }
            set
            {
                avoidObstacles = value;
            }
        }

        [SerializeField] LayerMask blockViewLayer;
        [SerializeField] bool useCircleCast;
        [SerializeField] float avoidanceRadius = 0.2f;


        private void Start()
        {
            // Because the mover starts at its own position, the first FixedUpdate finds the target
            // within stopDistance and halts.
            targetPosition = transform.position;
            stepTargetPosition = transform.position;
        }

        protected override void FixedUpdate()
        {
            if (followTarget != null)
            {
                // Time.deltaTime inside FixedUpdate is the fixed step, so this counts physics time
                // until the next re-path.
                updatePathTimer += Time.deltaTime;
                if (updatePathTimer > updatePathInterval)
                {
                    FollowTarget(followTarget, usingPathfinding);
                    updatePathTimer = 0f;
                }
            }

            // if close to target destination, come to a standstill
            if (!reachedTarget && !pauseTracking)
            {
                var vectorDistance = (targetPosition - (Vector2)transform.position);
                // Arrival is judged on the final target even when pathfinding, so the character
                // stops once it is near the goal even if path nodes remain.
                reachedTarget = vectorDistance.magnitude < stopDistance;

                if (usingPathfinding)
                {
                    // With pathfinding, the steering vector is replaced by the offset to the
                    // current node.
                    vectorDistance = (stepTargetPosition - (Vector2)transform.position);
                    reachedPathStep = vectorDistance.magnitude < stopDistance;
                }

                if (useModifier && modifier != null) {
                    modifier.UpdateModifier(vectorDistance);
                }

                if (reachedTarget)
                {
                    // Halt zeroes the velocity; the base update still runs so the stop takes
                    // effect this step.
                    Halt();
                    base.FixedUpdate();
                    return;
                }

                if(reachedPathStep)
                {
                    // On reaching a node, the previous step's velocity is kept for this frame
                    // while the next node is loaded.
                    MakeNextStep();
                    base.FixedUpdate();
                    return;
                }

                Vector2 positionModifier = Vector2.zero;
                if (useModifier && modifier != null) {
                    positionModifier = modifier.GetPositionModifier(vectorDistance.magnitude);
                }

                // draw move lines for diagnostics
                Debug.DrawLine(transform.position, targetPosition + positionModifier, Color.red);
                Debug.DrawLine(transform.position, stepTargetPosition + positionModifier, Color.cyan);

                // Set move direction of character
                var direction = vectorDistance + positionModifier;
                // The heading combines the target offset and the modifier offset; only its
                // direction matters, since the speed is fixed at walkSpeed.
                var dirNorm = direction.normalized;

                // Obstacle avoidance - pathfinding
                if (usingPathfinding && avoidObstacles)
                {
                    RaycastHit2D hit;
                    // The first cast tests the straight line to the step target, without the
                    // modifier offset.
                    if (useCircleCast)
                    {
                        hit = Physics2D.CircleCast(transform.position, avoidanceRadius,
                            vectorDistance.normalized, vectorDistance.magnitude, blockViewLayer);
                    }
                    else {
                        hit = Physics2D.Raycast(transform.position, vectorDistance.normalized, vectorDistance.magnitude, blockViewLayer);
                    }

                    if (hit.collider != null) {
                        // Obstacle detected, pick new direction and raycast
                        var vectorRight = (Vector3)GameUtil.ForwardToRightVector(dirNorm);
                        if (useCircleCast) {
                            hit = Physics2D.CircleCast(transform.position, avoidanceRadius,
                                dirNorm, direction.magnitude, blockViewLayer);
                        }
                        else {
                            hit = Physics2D.Raycast(transform.position, dirNorm, direction.magnitude, blockViewLayer);
                            if (hit.collider == null) {
                                hit = Physics2D.Raycast(transform.position + vectorRight * avoidanceRadius, dirNorm, direction.magnitude, blockViewLayer);
                            }
                            if (hit.collider == null) {
                                hit = Physics2D.Raycast(transform.position - vectorRight * avoidanceRadius, dirNorm, direction.magnitude, blockViewLayer);
                            }
                        }

                        // Turn and raycast until vector is clear
                        var totalRotation = 0f;
                        // Up to five turns are tried; the loop stops at the first clear cast, and
                        // after the fifth turn the last heading is kept either way.
                        for (int i = 0; i < 5 && hit.collider; i++) {
                            // Closer hits turn harder: a hit 1 away gives 45, one 0.5 away gives
                            // 90, and a zero distance falls back to 45.
                            var rotation = hit.distance > 0f ? 45f / hit.distance : 45f;
                            // Because Mathf.Sign(0) is 1, the first turn is negative, e.g. -45;
                            // for an equal turn on the next pass the accumulated value becomes 45,
                            // and each pass rotates the current heading by the accumulated value.
                            totalRotation += Mathf.Abs(totalRotation) + rotation * (Mathf.Sign(totalRotation) * -1f);
                            dirNorm = MathUtil.Rotate(dirNorm, totalRotation);

                            if (useCircleCast) {
                                hit = Physics2D.CircleCast(transform.position, avoidanceRadius, dirNorm, direction.magnitude, blockViewLayer);
                            } else {
                                vectorRight = (Vector3)GameUtil.ForwardToRightVector(dirNorm);
                                hit = Physics2D.Raycast(transform.position, dirNorm, direction.magnitude, blockViewLayer);
                                if (hit.collider == null) {
                                    hit = Physics2D.Raycast(transform.position + vectorRight * avoidanceRadius, dirNorm, direction.magnitude, blockViewLayer);
                                }
                                if (hit.collider == null) {
                                    hit = Physics2D.Raycast(transform.position - vectorRight * avoidanceRadius, dirNorm, direction.magnitude, blockViewLayer);
                                }
                            }
                        }
                    }
                }

                // Set movement vector
                TargetVelocity = dirNorm * walkSpeed;

            }


            // Runs on every path through the method, including when tracking is paused or the
            // target was already reached.
            base.FixedUpdate();
        }

        private void OnDrawGizmos()
        {
            // Draws diagnostic lines only in play mode; the blue line to the step target is offset
            // by 0.25 so it stays visible where it would overlap the green line to the final
            // target.
            if (Application.isPlaying)
            {
                Debug.DrawLine(transform.position + new Vector3(0.25f, 0.25f, 0), stepTargetPosition, new Color(0f, 0f, 1f, 0.5f));
                Debug.DrawLine(transform.position, targetPosition, new Color(0f, 1f, 0f, 0.5f));
            }
        }

        public void FollowTarget(Transform target, bool usePathfinding)
        {
            // Resetting the timer delays the next automatic re-path by a full interval; following
            // always enables the modifier.
            followTarget = target;
            updatePathTimer = 0f;
            _MoveToLocation(followTarget.transform.position, usePathfinding, true);
        }

        public void MoveToLocation(Vector2 targetLocation, bool usePathfinding, bool useModifier = true)
        {
            // Clearing followTarget stops FixedUpdate from re-pathing over this explicit location.
            followTarget = null;
            _MoveToLocation(targetLocation, usePathfinding, useModifier);
        }

        private void _MoveToLocation(Vector2 targetLocation, bool usePathfinding, bool useModifier = true)
        {
            usingPathfinding = usePathfinding;

            this.targetPosition = targetLocation;
            // Without pathfinding the step target stays equal to the final target, so steering
            // heads straight for it.
            stepTargetPosition = targetLocation;
            this.useModifier = useModifier;

            reachedTarget = false;
            reachedPathStep = false;
            if (usingPathfinding) {

                if (aiPath == null) {
                    aiPath = new AiPath();
                }

                // The AiPath kept from earlier requests is passed by ref, so one instance serves
                // every search.
                var status = PathfindingManager.FindPath(
                    transform.position,
                    targetLocation,
                    ref aiPath);

                if (status == PathfindingManager.Result.success) {

                    pathNodeStep = -1;
                    MakeNextStep();
                    return;
                }
                else {
                    // A failed search halts the character rather than letting it walk straight at
                    // the target.
                    Halt();
                }
            }
        }

        public void MoveToRandomLocation(float minDistance, float maxDistance, bool usePathfinding)
        {
            var dir = GameUtil.RandomDir;
            // The random point lies in a random direction, at a distance between minDistance and
            // maxDistance.
            var distance = UnityEngine.Random.Range(minDistance, maxDistance);
            var randomPoint = (Vector2)transform.position + dir * distance;

            MoveToLocation(randomPoint, usePathfinding);
        }

        private void MakeNextStep()
        {
            // A missing or empty path leaves the current step target unchanged.
            if (aiPath == null)
                return;
            if (aiPath.NodesCount == 0)
                return;

            pathNodeStep++;
            // Past the last node the character halts, even if the final target is not yet within
            // stopDistance.
            if (aiPath.NodesCount <= pathNodeStep)
            {
                Halt();
                return;
            }


            aiPath.GetNodePosition(pathNodeStep, ref stepTargetPosition);
            reachedPathStep = false;
        }

        public void Halt()
        {
            // Marking arrival makes FixedUpdate skip steering until the next move request;
            // resetting both targets and clearing followTarget ends any follow.
            reachedTarget = true;
            TargetVelocity = Vector2.zero;

            targetPosition = transform.position;
            stepTargetPosition = transform.position;

            followTarget = null;
    }
    }

    public static class CharacterMoverExtension
    {
        /// <summary>
        /// A shortcut for GetComponent; it returns null when the GameObject has no CharacterMover.
        /// </summary>
        public static CharacterMover GetMover(this GameObject go) {
            return go.GetComponent<CharacterMover>();
        }
    }
}
