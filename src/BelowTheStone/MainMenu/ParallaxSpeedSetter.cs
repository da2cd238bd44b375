/*
 * Gives each child ParallaxLayer a speed from the child's position among its siblings, so later
 * children move faster and approach baseSpeed.
 */
using UnityEngine;

namespace BelowTheStone.MainMenu {
public class ParallaxSpeedSetter : MonoBehaviour
{
    public float baseSpeed;
    public float masterAngleDirection;
    public float masterLoopDistance;
    public float stretch = 1f;
    public float customTime;
    public bool useTime = true;

    void setSpeeds()
    {
        for (var i = 0; i < transform.childCount; i++) {
            var invertedOrder = transform.childCount - i - 1;
            // For example, baseSpeed 4, stretch 1 and 3 children give child 0 (invertedOrder 2)
            // 8·atan(2)/π ≈ 2.82, while the last child divides by zero, so atan gives π/2 and the
            // speed is exactly 4.
            var layerSpeed =
                (2f * baseSpeed * Mathf.Atan(baseSpeed * stretch / invertedOrder)) / Mathf.PI;
            print(i + " " + layerSpeed);
            transform.GetChild(i).GetComponent<ParallaxLayer>().speed = layerSpeed;
        }
    }
}
}
