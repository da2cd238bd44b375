/*
 * A one-shot trigger: when a collider tagged targetTag enters, it activates and deactivates the
 * listed objects, then destroys itself so it fires only once.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TriggerToggler : MonoBehaviour
{
	public string targetTag = "";

	public GameObject[] objectsToActivate;

	public GameObject[] objectsToDeactivate;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!(collision.tag != targetTag))
		{
			GameObject[] targets = objectsToActivate;
			foreach (GameObject target in targets)
			{
				target.gameObject.SetActive(value: true);
			}
			// Deactivation runs second, so an object listed in both arrays ends up inactive.
			targets = objectsToDeactivate;
			foreach (GameObject target in targets)
			{
				target.gameObject.SetActive(value: false);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
