/*
 * Rectangle drawing for gizmos and timed debug lines, plus a stack that saves and restores
 * Gizmos.color.
 */
using System.Collections.Generic;
using UnityEngine;

public class GizmosEx
{
	private static Stack<Color> colorStack = new Stack<Color>(100);

	/// <summary>
	/// pos is the bottom-left corner; Gizmos calls draw only inside OnDrawGizmos or
	/// OnDrawGizmosSelected.
	/// </summary>
	public static void DrawRectangle(Vector2 pos, Vector2 size)
	{
		Vector3 bottomLeft = new Vector3(pos.x, pos.y, 0);
		Vector3 topLeft = bottomLeft + new Vector3(0, size.y, 0);
		Vector3 bottomRight = bottomLeft + new Vector3(size.x, 0, 0);
		Vector3 topRight = bottomLeft + new Vector3(size.x, size.y, 0);

		Gizmos.DrawLine(bottomLeft, topLeft);
		Gizmos.DrawLine(bottomLeft, bottomRight);
		Gizmos.DrawLine(topRight, topLeft);
		Gizmos.DrawLine(topRight, bottomRight);
	}

	public static void DebugDrawRectangle_Centered(Vector2 centerPos, Vector2 size, Color color, float duration)
	{
		// Example: center (2, 2) and size (4, 2) give corners (0, 1) and (4, 3).
		Vector2 pos = centerPos - (size / 2);

		Vector3 bottomLeft = new Vector3(pos.x, pos.y, 0);
		Vector3 topLeft = bottomLeft + new Vector3(0, size.y, 0);
		Vector3 bottomRight = bottomLeft + new Vector3(size.x, 0, 0);
		Vector3 topRight = bottomLeft + new Vector3(size.x, size.y, 0);

		Debug.DrawLine(bottomLeft, topLeft, color, duration);
		Debug.DrawLine(bottomLeft, bottomRight, color, duration);
		Debug.DrawLine(topRight, topLeft, color, duration);
		Debug.DrawLine(topRight, bottomRight, color, duration);
	}

	/// <summary>
	/// Each push needs a matching PopGizmoColor, which throws on an empty stack.
	/// </summary>
	public static void PushGizmoColor(Color color)
	{
		colorStack.Push(Gizmos.color);
		Gizmos.color = color;
	}

	public static void PopGizmoColor()
	{
		Gizmos.color = colorStack.Pop();
	}
}
