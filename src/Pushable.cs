/*
 * An object that rolls along one axis when pushed and breaks when it hits a wall or an enemy. Push
 * fixes the direction once, swaps the solid collider for the trigger and plays an animation for
 * that direction. FixedUpdate then moves the object and checks for walls, while OnTriggerEnter2D
 * checks for enemies, and both end in Break.
 */
using System;
using System.Runtime.CompilerServices;
using BelowTheStone;
using UnityEngine;

public class Pushable : MonoBehaviour
{
	[SerializeField]
	private SpriteAnimation spriteAnimation;

	[SerializeField]
	private string animationLeft;

	[SerializeField]
	private string animationRight;

	[SerializeField]
	private string animationDown;

	[SerializeField]
	private string animationUp;

	[SerializeField]
	private float rollSpeed = 10f;

	[SerializeField]
	private Collider2D collisionCollider;

	[SerializeField]
	private Collider2D triggerCollider;

	[SerializeField]
	private DamageReciever damageReciever;

	[SerializeField]
	private SoundEffectGroup pushSound;

	private Vector3 moveDir = Vector3.zero;

	private bool pushed;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
		// The trigger stays off until Push, so enemies can only break the object once it is
		// rolling.
		triggerCollider.enabled = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void FixedUpdate()
	{
		if (pushed)
		{
			base.transform.position += moveDir * rollSpeed * Time.deltaTime;
			// The ray looks 0.5 units ahead along moveDir on the walls layer.
			if ((bool)Physics2D.Raycast(base.transform.position, moveDir, 0.5f, GameState.current.gameDefines.layers.walls))
			{
				Break();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Push(Vector3 pushPosition)
	{
		// Later pushes are ignored, since the first one fixes the direction for the rest of the
		// roll.
		if (!pushed)
		{
			pushed = true;
			SoundPlayer.PlaySound(pushSound, SoundPlayer.ChannelType.effect);
			Vector3 pushDirection = base.transform.position - pushPosition;
			pushDirection.Normalize();
			Direction direction = GameUtil.GetDirectionFromVector(pushDirection);
			moveDir = Vector3.zero;
			// The push is snapped to the stronger axis. Pushed from (0, 0) toward an object at (2,
			// 0.5), moveDir becomes (1, 0) and the right animation plays. Ties go vertical here,
			// as they do in GetDirectionFromVector.
			if (Mathf.Abs(pushDirection.x) > Mathf.Abs(pushDirection.y))
			{
				moveDir.x = Mathf.Sign(pushDirection.x);
			}
			else
			{
				moveDir.y = Mathf.Sign(pushDirection.y);
			}
			if ((bool)spriteAnimation)
			{
				string effectAnimationName = "";
				switch (direction)
				{
				case Direction.left:
					effectAnimationName = animationLeft;
					break;
				case Direction.right:
					effectAnimationName = animationRight;
					break;
				case Direction.up:
					effectAnimationName = animationUp;
					break;
				case Direction.down:
					effectAnimationName = animationDown;
					break;
				}
				spriteAnimation.Play(effectAnimationName);
			}
			// Swapping colliders lets the rolling object pass through things as a trigger instead
			// of being blocked by what it touches.
			collisionCollider.enabled = false;
			triggerCollider.enabled = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!(collision.tag != "Enemy"))
		{
			Break();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Break()
	{
		// Deals 100 damage through the linked damageReciever at the object's position before
		// removing the object.
		damageReciever.DealDamage(100, base.transform.position, false, 1f);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
