/*
 * Slides the object's local position from pointA to pointB over delay seconds while runAnimation
 * is set. It also previews the current timer position in the editor.
 */
using UnityEngine;

public class QuickAnimateMove : MonoBehaviour
{
    public Transform pointA;
    public Transform pointB;

    public float delay = 2.0f;

    public bool runAnimation = false;
    public float timer = 0.0f;

    private void OnValidate()
    {
        transform.localPosition = Vector3.Lerp(pointA.localPosition, pointB.localPosition, timer / delay);
    }

    private void Update()
    {
        if (runAnimation)
        {
            timer += Time.deltaTime;
            if (timer > delay)
            {
                runAnimation = false;
            }

            // Vector3.Lerp clamps t, so the last frame's overshoot past delay still lands exactly
            // on pointB.
            transform.localPosition = Vector3.Lerp(pointA.localPosition, pointB.localPosition, timer / delay);
        }
    }

    private void StartAnimation()
    {
        timer = 0.0f;
        runAnimation = true;
    }
}
