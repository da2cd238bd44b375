/*
 * Animates a thrown piece of debris. Start picks a random sprite, and Spawn picks a direction,
 * distance, peak height, spin and speed. Update then moves the root in a straight line from start
 * to end while the visual child rises and falls along curveHeight and spins. When progress reaches
 * 1, it spawns the dropOnDestroy prefabs at the landing spot, plays its sound and destroys itself.
 */
using UnityEngine;

namespace BelowTheStone
{
	public class GibObject : MonoBehaviour
	{
		[SerializeField]
		AnimationCurve curveHeight;

		[SerializeField]
		RangeFloat maxHeight;

		[SerializeField]
		RangeFloat maxDistance;

		[SerializeField]
		RangeFloat maxSpeed;

		[SerializeField]
		Transform visualTransform;

		[SerializeField]
		SpriteRenderer spriteRenderer;

		[SerializeField]
		Sprite[] randomSprites;

		[SerializeField]
		GameObject[] dropOnDestroy;

		[SerializeField]
		SoundEffectGroup sound;

		/// <summary>
		/// Flight progress from 0 to 1, advanced by speed times the frame time.
		/// </summary>
		float timer;

		float startHeight;

		Vector3 startPosition;

		Vector3 endPosition;

		float rotation;

		private float speed = 1f;
		private float targetHeight = 1f;
		private float rotationSpeed = 10f;

		// Start is called before the first frame update
		void Start()
		{
			spriteRenderer.sprite = randomSprites[Random.Range( 0, randomSprites.Length )];

			Spawn();
		}

		// Update is called once per frame
		void Update()
		{
			timer += Time.deltaTime * speed;

			if ( timer >= 1 )
			{
				// Clamped so the rest of this frame places the piece exactly at its end point
				// before the deferred Destroy takes effect.
				timer = 1;

				foreach( var g in dropOnDestroy )
					Instantiate( g, transform.position, Quaternion.identity );

				SoundPlayer.PlaySound( sound, SoundPlayer.ChannelType.effect );

				Destroy( gameObject );
			}

			var pos = visualTransform.localPosition;
			pos.y = startHeight + ( targetHeight - startHeight ) * curveHeight.Evaluate( timer );
			visualTransform.localPosition = pos;

			float scale = 1;
			// Above height 1, the piece grows by half the excess, so at height 3 it is drawn at
			// scale 2.
			if ( pos.y > 1 )
				scale = 1 + ( pos.y - 1 ) * 0.5f;

			visualTransform.localScale = Vector3.one * scale;

			transform.position = startPosition + ( endPosition - startPosition ) * timer;

			rotation += rotationSpeed * Time.deltaTime;
			visualTransform.localRotation = Quaternion.Euler( Vector3.forward * rotation );
		}

		public void Spawn()
		{
			Vector2 dir = GameUtil.RandomDir;

			startPosition = transform.position;
			endPosition = startPosition + (Vector3)dir * maxDistance.Value;

			speed = maxSpeed.Value;
			targetHeight = maxHeight.Value;
			startHeight = 0;

			// Farther throws fly slower: with maxDistance.max 4 and a distance of 2, the modifier
			// is 0.5 and speed becomes 0.75 of maxSpeed.max.
			float SpeedModifier = (startPosition - endPosition).magnitude / maxDistance.max;
			speed = maxSpeed.max * ( ( 1 - SpeedModifier ) * 0.5f + 0.5f );

			rotationSpeed = Random.Range( 50f, 200f );

			if ( Random.value < 0.5f )
				rotationSpeed *= -1;

			// Random start angle, with a spin of 50 to 200 degrees per second in either direction.
			rotation = Random.Range( -30f, 150f );
		}
	}
}
