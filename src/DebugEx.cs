/*
 * Debug helpers for IMGUI and scene-view lines: a stack that saves GUI content colors, a
 * 16-segment circle, a small cross marker and a label placed at a world position.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugEx
{
	/// <summary>
	/// Push and Pop calls must be paired; Pop on an empty stack throws.
	/// </summary>
	private static Stack<Color> colorStack = new Stack<Color>(100);

	public static void PushContentColor(Color color)
	{
		colorStack.Push(GUI.contentColor);
		GUI.contentColor = color;
	}

	public static void PopContentColor()
	{
		GUI.contentColor = colorStack.Pop();
	}

	public static void DrawCircle(Vector2 position, float radius, Color color, float duration)
	{
		//Count how many actual lines to draw, there will be 16 in each circle
		int lineCount = 16;
		// Each segment spans 2π/16, which is 22.5 degrees, and the last one ends at angle 2π,
		// closing the circle.
		float stepSize = (Mathf.PI * 2f) / (float)lineCount;
		float currentAngle = 0f;
		for (int i = 0; i < lineCount; i++)
		{
			float nextAngle = currentAngle + stepSize;
			Vector2 currentPoint = new Vector2(Mathf.Cos(currentAngle), Mathf.Sin(currentAngle)) * radius + (Vector2)position;
			Vector2 nextPoint = new Vector2(Mathf.Cos(nextAngle), Mathf.Sin(nextAngle)) * radius + (Vector2)position;

			Debug.DrawLine(currentPoint, nextPoint, color, duration);

			currentAngle = nextAngle;
		}
	}

	public static void DrawPoint(Vector2 position, Color color)
	{
		// Two diagonals 0.2 units across form an X, drawn for a single frame.
		Debug.DrawLine(position - new Vector2(0.1f,  0.1f), position + new Vector2(0.1f, 0.1f), color);
		Debug.DrawLine(position - new Vector2(0.1f, -0.1f), position + new Vector2(0.1f, -0.1f), color);
	}

	//Will 'pop up' text that displays for 1 frame
	public static void GUIText(Vector2 worldPosition, string text)
	{
		Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPosition);
		// Screen points start at the bottom left while GUI rects start at the top left, so y is
		// flipped. This must be called from OnGUI.
		screenPos.y = Camera.main.pixelHeight - screenPos.y;

		GUI.Label(new Rect(screenPos, new Vector2(100, 24)), text);
	}
}
