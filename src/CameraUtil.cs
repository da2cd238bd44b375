// Where the mouse is, seen through the main camera.
using UnityEngine;

public static class CameraUtil
{
    public static Vector2 GetMouseInWorld()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public static Vector2 GetMouseInViewport()
    {
        return Camera.main.ScreenToViewportPoint(Input.mousePosition);
    }
}
