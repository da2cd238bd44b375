/*
 * Steers a Rigidbody2D toward a target velocity in FixedUpdate. It applies a force in proportion
 * to the gap between the target and the current velocity, scaled by moveForce. When a
 * TopDownConstraint is present, the force is also scaled by its ground drag on the ground or a
 * fixed airborne factor. Subclasses can override FixedUpdate and use the protected fields.
 */
using BelowTheStone;
using UnityEngine;

public class VelocityMover : MonoBehaviour
{
    [SerializeField] protected Vector2 targetVelocity;
    [SerializeField] protected bool pauseMoveForce;
    [SerializeField] protected float moveForce = 8;
    
    public bool PauseMoveForce { get => pauseMoveForce; set => pauseMoveForce = value; }
    public Rigidbody2D Rigidbody => rb;
    public Vector2 TargetVelocity { get => targetVelocity; set => targetVelocity = value; }
    public float MoveForce { get => moveForce; set => moveForce = value; }
    
    protected Rigidbody2D rb;
    protected TopDownConstraint topdown;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        topdown = GetComponent<TopDownConstraint>();
    }

    protected virtual void FixedUpdate()
    {
        if(!MathUtil.IsVectorZero(targetVelocity))
        {
            // While a target is set, this pushes along the current velocity in proportion to the
            // body's drag, working against the Rigidbody's own damping. It runs even when steering
            // is paused.
            rb.AddForce(rb.velocity * rb.drag);
        }

        if(!pauseMoveForce)
        {
            Vector2 force = targetVelocity - rb.velocity;

            if(force.magnitude > 0)
            {
                float dragMultiplier = 1;

                if(topdown)
                {
                    // Off the ground, steering drops to a quarter. Without a TopDownConstraint the
                    // multiplier stays 1.
                    dragMultiplier = topdown.IsTouchingGround ? topdown.groundDrag : 0.25f;
                }

                // For example, a target of (2,0), a velocity of (1,0), moveForce 8 and a
                // multiplier of 1 give a force of (8,0). The force shrinks as the velocity nears
                // the target.
                rb.AddForce(force * moveForce * dragMultiplier);
            }
        }
    }

    public void SetTargetVelocity(Vector2 targetVelocity)
    {
        this.targetVelocity = targetVelocity;
    }

    public void SetWalkForce(float force)
    {
        moveForce = force;
    }
}
