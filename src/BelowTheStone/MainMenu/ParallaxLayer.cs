/*
 * Slides this layer along a direction on each frame and wraps the travelled distance at a loop
 * length. When a parent ParallaxSpeedSetter exists, its direction, loop distance and time source
 * override the layer's own.
 */
using UnityEngine;

namespace BelowTheStone.MainMenu {
public class ParallaxLayer : MonoBehaviour
{
    public float speed;
    public float angleDirection;

    ParallaxSpeedSetter parallaxMaster;
    Vector2 offset;
    private void Awake() {
        parallaxMaster = GetComponentInParent<ParallaxSpeedSetter>();
        offset = transform.localPosition;
    }
    void LateUpdate()
    {
        var pos = transform.localPosition;
        pos.x -= speed * Time.unscaledDeltaTime;
        if (parallaxMaster) {
            angleDirection = parallaxMaster.masterAngleDirection;
        }

        var length = parallaxMaster ? parallaxMaster.masterLoopDistance : 15f;
        // Unscaled time keeps the layer moving while Time.timeScale is zero. customTime is used
        // only when a parent exists and has useTime turned off.
        var timeToUse = !parallaxMaster || parallaxMaster.useTime ? Time.unscaledTime : parallaxMaster.customTime;
        // For example, speed 2, time 10 and length 15 give 20 % 15 = 5, so the layer sits 5 units
        // from its start along the angle.
        pos = MathUtil.AngleToUnit(Mathf.Deg2Rad * angleDirection) * (timeToUse * speed % length);

        transform.localPosition = (Vector3)offset + pos;
    }
}
}
