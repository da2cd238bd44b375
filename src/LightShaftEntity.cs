/*
 * Gives each light shaft a random size and rotation taken from a seed built from its floored world
 * position, so the same spot always gets the same look.
 */
using BelowTheStone;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class LightShaftEntity : MonoBehaviour
{
    public float scaleMin;
    public float scaleMax;
    Light2D light;

    void Awake()
    {
        uint seed = MathUtil.HashVec2Int(Vector2Int.FloorToInt(transform.position));
        Unity.Mathematics.Random random = new Unity.Mathematics.Random(seed);
        // X and Y scale are drawn separately, so shafts can stretch unevenly. The rotation falls
        // in [0, 360) degrees.
        transform.localScale = new Vector3(random.NextFloat(scaleMin, scaleMax), random.NextFloat(scaleMin, scaleMax), transform.localScale.z);
        transform.localRotation = Quaternion.Euler(0, 0, random.NextFloat(360));
    }
}
