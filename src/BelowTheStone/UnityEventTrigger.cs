/*
 * Forwards 2D trigger enter and exit callbacks to UnityEvents set in the inspector, whatever
 * collider caused them.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BelowTheStone
{
	public class UnityEventTrigger : MonoBehaviour
	{
		public UnityEvent onTriggerEnterEvent;
		public UnityEvent onTriggerExitEvent;

		private void OnTriggerEnter2D( Collider2D collision )
		{
			onTriggerEnterEvent.Invoke();
		}

		private void OnTriggerExit2D( Collider2D collision )
		{
			onTriggerExitEvent.Invoke();
		}
	}
}
