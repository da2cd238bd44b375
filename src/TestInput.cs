/*
 * Drives a VelocityMover on the same object from the raw horizontal and vertical axes.
 */
using UnityEngine;

public class TestInput : MonoBehaviour
{
	private VelocityMover mover;

	void Awake()
	{
		mover = GetComponent<VelocityMover>();
	}

	// Update is called once per frame
	void Update()
	{
		Vector2 dir = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
		// Normalizing leaves dir as either a unit vector or zero, so diagonals also move at 8 and
		// the else branch sets a zero target.
		dir.Normalize();

		if (Mathf.Abs(dir.x) > 0.001 || Mathf.Abs(dir.y) > 0.001)
		{
			mover.SetTargetVelocity(dir * 8);
		}
		else
		{
			mover.SetTargetVelocity(dir * 16);
		}
	}
}
