/*
 * Sets the CanvasScaler's scale factor every frame, in edit mode too. The factor comes from a
 * screen-height table when auto scaling is on or the editor is not playing, and from the static
 * manual scale otherwise. It is then offset by the game's UI scale setting.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
public class CanvasScaleController : MonoBehaviour
{
    public static bool EnableUIAutoScale = false;
    public static int ManualUIScale = 1;

    public float extraFactor;

    private CanvasScaler canvasScaler;

    private float scaleFactor = 1f;

    private void OnEnable()
    {
        canvasScaler = GetComponent<CanvasScaler>();
    }

    private void Update()
    {
        if (EnableUIAutoScale || (Application.isEditor && !Application.isPlaying))
        {
            int height = Screen.height;

            if (height <= 480)
            {
                scaleFactor = 1f;
            }
            else if (height <= 540)
            {
                scaleFactor = extraFactor;
            }
            else if (height <= 800)
            {
                scaleFactor = 0.5f + extraFactor;
            }
            else if (height <= 1000)
            {
                scaleFactor = 1f + extraFactor;
            }
            else if (height <= 1080)
            {
                scaleFactor = 2f + extraFactor;
            }
            else if (height <= 1440)
            {
                scaleFactor = 3f + extraFactor;
            }
            else if (height <= 2160)
            {
                // Screens taller than 4320 match no branch and keep the last factor.
                scaleFactor = 5f + extraFactor;
            }
            else if (height <= 4320)
            {
                scaleFactor = 7f + extraFactor;
            }
        }
        else
        {
            scaleFactor = ManualUIScale;
        }

        // For a 1080-pixel screen with extraFactor 0 and UiScale 1, this gives 2 + 1 - 1 = 2.
        canvasScaler.scaleFactor = scaleFactor + GameSettings.UiScale - 1f;
    }
}
