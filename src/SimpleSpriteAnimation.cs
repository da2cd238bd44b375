/*
 * Loops a list of sprites on this object's sprite renderer at frameRate frames per second. It can
 * optionally destroy the root object after one pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleSpriteAnimation : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> spriteAnimation;

    private SpriteRenderer sprRend;

    public float frameRate = 10.0f;
    private float startTime;

    public bool destroyOnAnimationEnd = false;

    private void Awake()
    {
        sprRend = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        startTime = Time.time;
    }

    void Update()
    {
        float t = Time.time - startTime;
        float animationLength = spriteAnimation.Count / frameRate;
        float elapsedTime = t / animationLength;

        // Example: 8 sprites at 10 fps last 0.8 s. At 1.0 s, elapsed is 1.25, and 0.25 * 8 gives
        // frame 2.
        int id = (int)Mathf.Floor(elapsedTime % 1 * spriteAnimation.Count); //converts the elapsed time into an ID using modulo to remap repetition into a 0-1 range and then map it within the image array

        if (elapsedTime > 1.0f && destroyOnAnimationEnd)
        {
            Destroy(transform.root.gameObject);
        }

        sprRend.sprite = spriteAnimation[id];
    }
}
