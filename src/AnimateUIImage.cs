/*
 * Loops the sprites of a list on this object's Image at frameRate frames per scaled second,
 * counted from Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimateUIImage : MonoBehaviour
{
    public float frameRate = 10;

    private Image uiImage;

    [SerializeField]
    private List<Sprite> spriteAnimation;

    private float startTime;

    private void Awake()
    {
        uiImage = GetComponent<Image>();
    }

    private void Start()
    {
        startTime = Time.time;
    }

    private void Update()
    {
        float elapsedTime = Time.time - startTime;

        float animationDuration = spriteAnimation.Count / frameRate;

        // With 8 sprites at 10 frames per second, a loop lasts 0.8 seconds. After 1 second the
        // fraction is 0.25, which gives index 2.
        int spriteIndex = (int) Mathf.Floor((elapsedTime / animationDuration) % 1 * spriteAnimation.Count);

        uiImage.sprite = spriteAnimation[spriteIndex];
    }
    
}
