/*
 * Shows a random hit sprite that scales and spins from a random angle, then destroys itself after
 * duration seconds.
 */
using BelowTheStone;
using UnityEngine;

public class HitEffect : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Sprite[] sprites;
    public float duration = 0.1f;
    private float timer;

    void Start()
    {
        spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
        TransformAnimator.PlayScaleAnimation(transform, 4, 1.2f, 0.8f);
        // The random z rotation is applied before the rotate animation reads the angle, so the
        // 180° spin starts from that random angle.
        transform.Rotate(Vector3.forward * Random.Range(0,360));
        TransformAnimator.PlayRotateAnimation(transform, 5, transform.localRotation.eulerAngles.z, transform.localRotation.eulerAngles.z + 180);
    }
    
    void Update()
    {
        timer += Time.deltaTime;

        if (timer > duration)
            Destroy(gameObject);
    }
}
