/*
 * Behavior Designer action that charges a creature at a target and then makes one directional
 * melee attack. OnStart may halt the CharacterMover and set a wait deadline. It also records the
 * start point and a lunge endpoint just short of the target, and pulls that endpoint back if a
 * wall lies in between. OnUpdate waits out the deadline, then moves the creature in the way
 * lungeType picks: through the CharacterMover, by interpolating the Rigidbody2D position, or by
 * pushing it with forces. Each way ends with CombatLogic.TryDirectionalMeleeAttack,
 * creatureObject.OnAttack and Success; any other lungeType gives Failure.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BelowTheStone.Ai
{
    /// <summary>
    /// Makes this creature "lunge" (charge towards a position then attack)
    /// </summary>
    [BehaviorDesigner.Runtime.Tasks.TaskName("Lunge Towards Target")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class LungeTowardsTarget : Action
    {
        private CharacterMover charMover;       // The attached CharacterMover
        private Rigidbody2D rb;                 // The attached Rigidbody2d

        private TopDownConstraint topdown;

        /// <summary>
        /// Seconds to stand still before moving; zero or less skips both the halt and the wait.
        /// </summary>
        public SharedFloat waitBeforeLunge = 0.5f;

        /// <summary>
        /// The speed at which the creature will attack
        /// </summary>
        public SharedFloat lungeSpeed = 6.0f;

        /// <summary>
        /// Read only by RigidbodyForce lunges, where it scales the steering force on every tick.
        /// </summary>
        public float moveForce = 50f;

        /// <summary>
        /// How much damage this attack should deal (ignored if useCreatureEntityBaseDamage is <b>true</b>)
        /// </summary>
        public SharedInt damage = (SharedInt)15;

        private CreatureObject creatureObject;
        /// <summary>
        /// If this is <b>true</b>, then this attack will use damage from the CreatureObject's EntityType value (instead of <b>damage</b>)
        /// </summary>
        public SharedBool useCreatureEntityBaseDamage = (SharedBool)false;
        /// <summary>
        /// The hit knockback that this attack will impart
        /// </summary>
        public SharedFloat hitForce = 20f;

        /// <summary>
        /// The reach passed to the melee attack is attackDistance plus extraDistance, which is 1.1
        /// with the defaults.
        /// </summary>
        public SharedFloat attackDistance = 1.0f;
        public SharedFloat extraDistance = 0.1f;

        public SharedGameObject targetObject;

        /// <summary>
        /// Where this attack will end
        /// </summary>
        private Vector3 lungeLocation;
        /// <summary>
        /// startLocation and lungeDirection are fixed in OnStart; the Rigidbody modes interpolate
        /// from startLocation, and every mode attacks along lungeDirection.
        /// </summary>
        private Vector3 startLocation;

        private Vector3 lungeDirection;

        /// <summary>
        /// Layermask to detect walls when choosing a target
        /// </summary>
        public LayerMask layerMaskWall;

        /// <summary>
        /// Current type of lunge attack (real lunges require movement)
        /// </summary>
        public LungeType lungeType;

        /// <summary>
        /// Time.time at which OnUpdate may begin the lunge; it is only set when waitBeforeLunge is
        /// positive.
        /// </summary>
        private float lungeTime;
        /// <summary>
        /// Fraction of a Rigidbody lunge already done, from 0 to 1. It grows by lungeSpeed per
        /// second, so at the default 6 a lunge takes about 1/6 s whatever its length.
        /// </summary>
        private float lungePath;
        /// <summary>
        /// Lets the Character mode issue MoveToLocation only on the first tick after the wait;
        /// OnStart sets it back to false.
        /// </summary>
        private bool lungeStarted = false;

        // Awake is called when the script instance is being loaded.
        public override void OnAwake()
        {
            if (charMover == null)
            {
                charMover = gameObject.GetComponent<CharacterMover>();
            }
            // These components are cached once; OnStart and OnUpdate expect the ones each mode
            // uses to exist.
            rb = GetComponent<Rigidbody2D>();
            topdown = GetComponent<TopDownConstraint>();
            creatureObject = GetComponent<CreatureObject>();
        }

        public override void OnStart()
        {
            // With a wait, the mover is halted so the creature stands still until lungeTime.
            // Without one, lungeTime keeps an earlier value that has normally passed, so OnUpdate
            // starts at once.
            if (waitBeforeLunge.Value > 0)
            {
                charMover.Halt();

                lungeTime = Time.time + waitBeforeLunge.Value;
            }
            // The target position is read only here, so the lunge heads for where the target stood
            // at the start, not where it goes afterwards.
            lungeLocation = targetObject.Value.transform.position;
            startLocation = transform.position;
            lungeDirection = lungeLocation - startLocation;
            lungeDirection.Normalize();
            // Pulls the endpoint 0.2 units back toward the start. With the start at (0,0) and the
            // target at (5,0), the direction is (1,0) and the endpoint becomes (4.8,0).
            lungeLocation -= lungeDirection * 0.2f;

            float lungeMagnitude = (lungeLocation - startLocation).magnitude;
            lungePath = 0;
            lungeStarted = false;

            // Casts from the start toward the endpoint against layerMaskWall only. If a wall is
            // hit, say at (3,0), the endpoint moves to 0.25 units in front of it, at (2.75,0).
            RaycastHit2D hit = Physics2D.Raycast(transform.position, lungeDirection, lungeMagnitude, layerMaskWall);

            if (hit.collider)
            {
                lungeLocation = hit.point - (Vector2)lungeDirection * 0.25f;
            }

            // Shows the planned path in the editor's Scene view for five seconds.
            Debug.DrawLine(startLocation, lungeLocation, Color.cyan, 5.0f);
        }

        // Update is called every tick while running
        public override TaskStatus OnUpdate()
        {
            // The task stays Running without moving until the wait deadline passes.
            if (Time.time < lungeTime)
            {
                return TaskStatus.Running;
            }

            // The EntityType's BaseDamage replaces damage only when the flag is on and an
            // EntityType is set.
            int damageAmount = damage.Value;
            if (useCreatureEntityBaseDamage.Value && creatureObject.EntityType)
            {
                damageAmount = creatureObject.EntityType.BaseDamage;
            }

            // Character mode leaves the movement to the CharacterMover at lungeSpeed and attacks
            // once the mover reports reaching the endpoint.
            if (lungeType == LungeType.Character)
            {
                if (!lungeStarted)
                {
                    lungeStarted = true;
                    charMover.MoveSpeed = lungeSpeed.Value;
                    charMover.MoveToLocation(lungeLocation, false, false);
                }

                if (charMover.ReachedTarget)
                {
                    CombatLogic.TryDirectionalMeleeAttack(gameObject, targetObject.Value, lungeDirection,
                        attackDistance.Value + extraDistance.Value, damageAmount, false, hitForce.Value);
                    creatureObject.OnAttack();
                    return TaskStatus.Success;
                }

                return TaskStatus.Running;
            }
            else if (lungeType == LungeType.RigidbodyLinear)
            {
                // Clamping at 1 makes the last position exactly lungeLocation.
                lungePath += (Time.deltaTime * lungeSpeed.Value);
                if (lungePath >= 1.0f)
                {
                    lungePath = 1.0f;
                }

                // Places the body on the straight line from start to endpoint. At lungePath 0.5 in
                // the earlier example, it stands at (2.4,0).
                rb.MovePosition(startLocation + ((lungeLocation - startLocation) * lungePath));

                if (lungePath >= 1.0f)
                {
                    // Finished the lunge!
                    CombatLogic.TryDirectionalMeleeAttack(gameObject, targetObject.Value, lungeDirection,
                        attackDistance.Value + extraDistance.Value, damageAmount, false, hitForce.Value);
                    creatureObject.OnAttack();
                    return TaskStatus.Success;
                }
                else
                {
                    return TaskStatus.Running;
                }
            }
            else if (lungeType == LungeType.RigidbodyForce)
            {
                lungePath += (Time.deltaTime * lungeSpeed.Value);
                if (lungePath >= 1.0f)
                {
                    lungePath = 1.0f;
                }

                // The wanted velocity is lungeDirection times lungeSpeed, for example (6,0) for a
                // rightward lunge at the default speed.
                Vector2 velocity = lungeDirection * lungeSpeed.Value;
                if (!MathUtil.IsVectorZero(velocity))
                {
                    rb.AddForce(rb.velocity * rb.drag); // stop circles
                }

                // Steers by the gap between wanted and current velocity. At a current (2,0), the
                // gap (4,0) times moveForce 50 gives a force of (200,0), before groundDrag scales
                // it.
                Vector2 forceVelocity = velocity - rb.velocity;
                if (forceVelocity.magnitude > 0)
                {
                    // groundDrag stays 1 without a TopDownConstraint. With one, it is the
                    // constraint's groundDrag while touching ground and 0.25 otherwise.
                    float groundDrag = 1;
                    if (topdown)
                        groundDrag = topdown.IsTouchingGround ? topdown.groundDrag : 0.25f;

                    rb.AddForce(forceVelocity * this.moveForce * groundDrag);
                }

                // The attack fires when lungePath reaches 1, about 1/lungeSpeed seconds after the
                // wait. Because the body is only pushed, it may not have reached lungeLocation by
                // then.
                if (lungePath >= 1.0f)
                {
                    // Finished the lunge!
                    CombatLogic.TryDirectionalMeleeAttack(gameObject, targetObject.Value, lungeDirection,
                        attackDistance.Value + extraDistance.Value, damageAmount, false, hitForce.Value);
                    creatureObject.OnAttack();
                    return TaskStatus.Success;
                }
                else
                {
                    return TaskStatus.Running;
                }
            }

            // Reached only for a lungeType that none of the three branches handles.
            return TaskStatus.Failure;
        }
    }
}
