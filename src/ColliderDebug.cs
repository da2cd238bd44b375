/*
 * Shows this object's 2D contacts and the triggers it overlapped during each physics step in the
 * inspector; it needs a Collider2D on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColliderDebug : MonoBehaviour
{
	[SerializeField] private List<Collider2D> contactResults = new List<Collider2D>(8);
	[SerializeField] private List<Collider2D> currentTriggers = new List<Collider2D>(8);
	private Collider2D collider;

	private void Awake()
	{
		collider = GetComponent<Collider2D>();
	}

	private void FixedUpdate()
	{
		currentTriggers.Clear();
		collider.GetContacts(contactResults);
	}

	private void OnTriggerStay2D(Collider2D collider)
	{
		currentTriggers.Add(collider);
	}
}
