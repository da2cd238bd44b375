/*
 * Moves a UI object from where it spawned toward a destination over animationDelay seconds, eased
 * by animationCurve, then destroys it. The timer and start position are captured in Start, so
 * SetDelay and SetDestination only take effect if called before Start runs, as the controller does
 * right after Instantiate.
 */
using UnityEngine;


	//see comments in AnimatedItemUIController
	public class AnimatedItemUI : MonoBehaviour
	{
		/// <summary>
		/// Stored as a Vector2, so the Lerp target has z = 0.
		/// </summary>
		private Vector2 destination = Vector2.zero;

		[SerializeField] private float animationDelay = 0.4f;
		private Vector3 startPos;
		private InlineTimer timer;
		[SerializeField] private AnimationCurve animationCurve;

		private void Start()
		{
		   timer = new InlineTimer(animationDelay);
		   timer.Start();
		   startPos = transform.position;
		}

		public void SetDelay(float delay)
		{
			this.animationDelay = delay;
		}

		public void SetDestination(Vector2 passedDestination)
		{
			destination = passedDestination;
		}

		private void Update()
		{
			if(timer.Running)
			{
				//move between destination and start, evaulate where on start/end vector we currenlty are by getting the t.
				this.transform.position = Vector3.Lerp(startPos, destination, animationCurve.Evaluate(timer.NormalizedTime));
				
			}


			// Once the timer's Update returns true, the object destroys itself, ending the flight.
			if(timer.Update())
			{
				Destroy(this.gameObject);
			}

		}

	}
