using UnityEngine;
using TMPro;

/// <summary>
///     A basic damage number that floats away from the point where damage was originally dealt
///     Used for both damage dealt and damage recieved text
/// </summary>
public class DamageParticle : MonoBehaviour {

    [SerializeField]
    private RangeFloat startVerticalSpeed = new RangeFloat(3f, 4f);
    [SerializeField]
    private RangeFloat startHorizontalSpeed = new RangeFloat(-.4f, .4f);
    [SerializeField]
    private float lifetime = 0.5f;
    [SerializeField]
    private float deceleration = 5f;

    private TextMeshPro textMesh;
    /// <summary>
    /// The velocity of the particle
    /// </summary>
    private Vector2 velocity = Vector2.zero;
    private float timer;

    
    void Awake()
    {
        textMesh = GetComponent<TextMeshPro>();

        velocity = new Vector2(startHorizontalSpeed.Value, startVerticalSpeed.Value);
    }

    public void InitParticle(string damageText)
    {
        textMesh.text = damageText;
        velocity = new Vector2(startHorizontalSpeed.Value, startVerticalSpeed.Value);
    }

    // Update is called once per frame
    void Update ()
    {
        velocity.y -= Time.deltaTime * deceleration;
        if(velocity.y < 0) {
            velocity.y = 0;
        }

        transform.position += (Vector3)velocity * Time.deltaTime;

        timer += Time.deltaTime;
        if(timer >= lifetime) {
            Destroy(gameObject);
        } else if(timer > (lifetime * 0.5f)) {
            float fade = (timer - (lifetime * 0.5f))/(lifetime * 0.5f);
            Color c = textMesh.color;
            c.a = 1-fade;
            textMesh.color = c;
        }
    }
}
