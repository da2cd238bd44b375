/*
 * Fakes height for an object on a 2D plane. topDownHeight is a vertical offset that Update moves
 * with gravity and bounce, against a ground level that drops on water tiles in the cave.
 * setProperPosition draws it by raising the visual root above its parent and placing a squashed
 * shadow at ground level. ApplyForce and SetHeight feed the simulation, OnGroundHit fires on
 * landing, and the parent Rigidbody2D gets ground or air drag. Under ExecuteAlways in edit mode,
 * Update only does the positioning.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace BelowTheStone
{
	/// <summary>
	/// Used for having 3D objects in 2D environment
	/// </summary>
	[ExecuteAlways]
	public class TopDownConstraint : MonoBehaviour
	{
		/// <summary>
		/// Ceiling for topDownHeight in Update; upward velocity is kept when the cap is reached.
		/// </summary>
		private const float MaxHeight = 4f;

		[Range(-1,MaxHeight)]
		public float topDownHeight = 1f;
		public float velocity;
		public float gravity = -10f;
		public float bounciness = 0.4f;

		[SerializeField]
		private bool holdPosition;

		public float groundSleepSpeed = 0.05f;
		public float groundHeight;

		[SerializeField]
		private Transform visualRootTransform;

		[SerializeField]
		private Transform shadowTransform;

		public float airDrag = 1f;
		public float groundDrag = 1f;

		public bool physicsEnabled = true;

		public bool Grounded => grounded;
		private bool grounded = true;
		public bool IsTouchingGround => topDownHeight <= groundHeight;

		public event Action OnGroundHit;

		private Rigidbody2D phys;

		public float Rotation
		{
			get => transform.localEulerAngles.z;
			set => transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, value);
		}

		public bool HoldPosition { get => holdPosition; set => holdPosition = value; }

		private void Awake()
		{
			// Searches this object and its parents; with no body found, drag is never set.
			phys = GetComponentInParent<Rigidbody2D>();
		}

		private void Start()
		{
			setProperPosition();
		}

		public void EnablePhysics( bool enable )
		{
			physicsEnabled = enable;
		}
		
		void FixedUpdate()
		{
			// Places the visual again whenever something moved the transform, then resets the flag
			// so the next change is caught.
			if ( transform.hasChanged )
			{
				setProperPosition();
				transform.hasChanged = false;
			}
		}
		public void SetGrounded()
		{
			topDownHeight = groundHeight;
			setProperPosition();
			velocity = 0;
			grounded = true;
		}

		public void SetHeight( float newHeight )
		{
			topDownHeight = newHeight;
			setProperPosition();
		}

		private void Update()
		{
			if ( Application.isPlaying )
			{
				LevelSystem.BlockTileData tileData = null;
				if ( BelowTheStoneMainLogic.CurrentGameState == GameState.Type.cave )
				{
					tileData = LevelSystem.LevelManager.CurrentLevel?.GetTile( new BlockPosition( (Vector2) transform.position ) );
				}

				// Water tiles lower the ground to -0.2, so objects sit slightly sunk there;
				// outside the cave it stays 0.
				if ( tileData != null && tileData.WaterTile != null )
					groundHeight = -0.2f;
				else
					groundHeight = 0f;

				if ( !holdPosition )
				{
					if ( !grounded )
						velocity += gravity * Time.deltaTime;
					else
					{
						// A grounded object becomes airborne when it is above ground or has
						// velocity, for example after ApplyForce or SetHeight.
						if ( ( topDownHeight > groundHeight || velocity != 0 ) )
							grounded = false;
					}

					topDownHeight += velocity * Time.deltaTime;
					topDownHeight = Mathf.Min( topDownHeight, MaxHeight );

					// On landing, OnGroundHit fires only while falling, the height snaps to ground
					// and velocity reverses, scaled by bounciness: -5 becomes 2 with bounciness
					// 0.4.
					if ( topDownHeight <= groundHeight )
					{
						if ( velocity < 0 )
						{
							OnGroundHit?.Invoke();
						}

						topDownHeight = groundHeight;
						velocity *= -bounciness;

						// A bounce slower than groundSleepSpeed ends the motion and marks the
						// object grounded.
						if ( Mathf.Abs( velocity ) < groundSleepSpeed )
						{
							velocity = 0;
							grounded = true;
						}
					}
				}

				if ( phys )
					phys.drag = ( IsTouchingGround ? groundDrag : airDrag );
			}

			setProperPosition();
		}

		/// <summary>
		/// this function applies a vertical force to the object.
		/// the square root of the desired force is used, and the force is reduced
		/// to a third when the object is already moving upwards.
		///  
		/// this make the bounce satisfying but not overkill.
		/// </summary>
		public void ApplyForce( float force )
		{
			// The square root softens large forces: a force of 9 adds 3, or only 1 if the object
			// is already rising faster than 0.2.
			force = Mathf.Sqrt( force );

			if ( velocity > 0.2f )
			{
				force /= 3;
			}
			
			velocity += force;
			grounded = false;
		}

		private void OnValidate()
		{
			// Grounded when the height is at or below ground.
			grounded = ( topDownHeight > groundHeight ? 0 : 1 ) != 0;

			setProperPosition();
		}

		private void setProperPosition()
		{
			Transform target = transform;

			if ( visualRootTransform )
				target = visualRootTransform;

			// Height is added to the parent's world position, so any horizontal offset of the
			// target from its parent is overwritten.
			target.position = target.parent.position + new Vector3( 0, topDownHeight, 0 );

			if ( shadowTransform )
			{
				Vector3 eulerAngles = shadowTransform.eulerAngles;
				float curRot = MathUtil.nfmod(eulerAngles.z, 360f);
				Vector2 v = MathUtil.AngleToUnit( Mathf.Deg2Rad * curRot );
				// Scaling y by 0.65 shortens the vector's vertical part, and its length becomes
				// the shadow's x scale.
				v.y *= 0.65f;
				float offsetMagnitude = v.magnitude;
				// The shadow stays at ground height locally while the visual rises.
				shadowTransform.localPosition = new Vector3( shadowTransform.localPosition.x, groundHeight, shadowTransform.localPosition.z );
				shadowTransform.rotation = Quaternion.Euler( shadowTransform.eulerAngles.x, shadowTransform.eulerAngles.y, eulerAngles.z );
				shadowTransform.localScale = new Vector3( offsetMagnitude, shadowTransform.localScale.y, shadowTransform.localScale.z );
			}
		}
	}
}
