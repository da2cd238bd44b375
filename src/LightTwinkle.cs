/*
 * Flickers a Light2D around middleIntensity using simplex noise over time. The noise row is seeded
 * from the light's world cell, so lights in different cells flicker out of step.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using BelowTheStone;
using Unity.Mathematics;
using noise = Unity.Mathematics.noise;


public class LightTwinkle : MonoBehaviour

{
    public float twinkleSpeed = 0.5f;
    public float lowerIntensity = 0.1f;
    public float higherIntensity = 0.1f;
    public float middleIntensity;

    private Light2D light2d;
    private float positionSeed;

    private void Awake()
    {
        light2d = GetComponent<Light2D>();
        
        // The seed comes from a hash of the floored position, scaled into 0–1 and then spread by
        // 99999. Lights within the same integer cell share a seed and flicker together.
        positionSeed = (float)(MathUtil.HashVec2Int(Vector2Int.FloorToInt(transform.position)) * 314159) / uint.MaxValue;
        positionSeed *= 99999;
    }

    private void OnValidate()
    {
        light2d = GetComponent<Light2D>();
        
        // In the editor, any inspector change previews the light at its middle intensity.
        light2d.intensity = middleIntensity;

    }

    // Update is called once per frame
    void Update()
    {
        float intens = noise.snoise(new float2(Time.time * twinkleSpeed, positionSeed));

        // snoise yields −1 to 1, which maps onto [middle − lower, middle + higher]. Middle 1 with
        // 0.1 either side flickers between 0.9 and 1.1.
        light2d.intensity = math.remap(-1, 1, middleIntensity - lowerIntensity, middleIntensity + higherIntensity, intens);
    }
}
